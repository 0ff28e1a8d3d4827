using System;
using System.Drawing;
using Rhino;
using Rhino.DocObjects;

namespace Zalbedex.Helpers {
    public static class LayerHelper {
        /// <summary>
        /// Finds the layer by its full path, with "::" between levels, such as
        /// "EP_Model_Outputs::Legends". Levels that do not exist yet are created in the given colour.
        /// </summary>
        public static void GetOrCreateLayerByFullName(string fullPath, out int layerIndex, Color color) {
            var layers = RhinoDoc.ActiveDoc.Layers;
            layerIndex = layers.FindByFullPath(fullPath, -1);
            if (layerIndex >= 0) return;

            // Walks down from the top level; each level found or created is the parent of the next.
            var parentId = Guid.Empty;
            var path = "";
            foreach (var name in fullPath.Split(new[] {"::"}, StringSplitOptions.None)) {
                path = path.Length == 0 ? name : path + "::" + name;
                layerIndex = layers.FindByFullPath(path, -1);
                if (layerIndex < 0)
                    layerIndex = layers.Add(new Layer {Name = name, ParentLayerId = parentId, Color = color});
                parentId = layers[layerIndex].Id;
            }
        }
    }
}
