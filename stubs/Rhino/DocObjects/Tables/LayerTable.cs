// Stand-in of the host (Rhino), not the host: the layers, found by full path ("::" between levels).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.DocObjects.Tables
{
    public class LayerTable
    {
        private readonly List<Layer> layers = new List<Layer>();

        internal LayerTable()
        {
            Add(new Layer { Name = "Default" });
        }

        public int CurrentLayerIndex { get; set; }

        public Layer this[int index] => layers[index];

        public int FindByFullPath(string layerPath, int notFoundReturnValue)
        {
            var index = layers.FindIndex(l => l.FullPath == layerPath);
            return index < 0 ? notFoundReturnValue : index;
        }

        /// <summary>Adds the layer under its ParentLayerId (top level when empty); -1 when the name is empty
        /// or the parent is unknown or the full path is taken.</summary>
        public int Add(Layer layer)
        {
            if (string.IsNullOrEmpty(layer.Name)) return -1;
            var fullPath = layer.Name;
            if (layer.ParentLayerId != Guid.Empty)
            {
                var parent = layers.FirstOrDefault(l => l.Id == layer.ParentLayerId);
                if (parent == null) return -1;
                fullPath = parent.FullPath + "::" + layer.Name;
            }
            if (FindByFullPath(fullPath, -1) >= 0) return -1;
            layer.Id = Guid.NewGuid();
            layer.FullPath = fullPath;
            layers.Add(layer);
            return layers.Count - 1;
        }
    }
}
