// Stand-in of the host (Rhino), not the host: the attributes an object is added with.
using System.Drawing;

namespace Rhino.DocObjects
{
    public class ObjectAttributes
    {
        public int LayerIndex { get; set; }
        public ObjectColorSource ColorSource { get; set; }
        public Color ObjectColor { get; set; } = Color.Black;
        public string Name { get; set; }
        public ObjectPlotColorSource PlotColorSource { get; set; }
        public Color PlotColor { get; set; } = Color.Black;
        public int DisplayOrder { get; set; }

        internal ObjectAttributes Duplicate()
        {
            return (ObjectAttributes)MemberwiseClone();
        }
    }

    public enum ObjectColorSource
    {
        ColorFromLayer,
        ColorFromObject
    }

    public enum ObjectPlotColorSource
    {
        /// <summary>
        /// Sole member, so it is the default; Rhino's default is PlotColorFromLayer.
        /// </summary>
        PlotColorFromObject
    }
}
