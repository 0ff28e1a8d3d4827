// Stand-in of the host (Rhino), not the host: the material a shaded preview is drawn with.
using System.Drawing;

namespace Rhino.Display
{
    public class DisplayMaterial
    {
        public DisplayMaterial()
        {
        }

        public DisplayMaterial(Color diffuse)
        {
            Diffuse = diffuse;
        }

        public Color Diffuse { get; set; } = Color.White;
        public Color Emission { get; set; } = Color.Black;
        public bool IsTwoSided { get; set; }
        public double Shine { get; set; }
        public double Transparency { get; set; }
    }
}
