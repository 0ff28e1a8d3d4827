// Stand-in of the host (Rhino), not the host: a text placed on a plane for preview drawing.
using Rhino.Geometry;

namespace Rhino.Display
{
    public class Text3d
    {
        public Text3d(string text, Plane plane, double height)
        {
            Text = text;
            TextPlane = plane;
            Height = height;
        }

        public string Text { get; set; }
        public Plane TextPlane { get; set; }
        public double Height { get; set; }
    }
}
