// Stand-in of the host (Grasshopper), not the host: kernel services (conversion, fonts, assembly description, category registry).
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public static class GH_Convert
    {
        /// <summary>The geometry itself or the geometry inside goo; null for anything else.</summary>
        public static GeometryBase ToGeometryBase(object data) =>
            data as GeometryBase ?? (data as IGH_Goo)?.ScriptVariable() as GeometryBase;

        /// <summary>Geometric goo as it is; mesh, brep, curve, surface, point and line (or goo holding one) in their goo.</summary>
        public static IGH_GeometricGoo ToGeometricGoo(object data)
        {
            if (data is IGH_GeometricGoo goo)
                return goo;
            if (data is IGH_Goo other)
                data = other.ScriptVariable();
            switch (data)
            {
                case Mesh mesh: return new GH_Mesh(mesh);
                case Brep brep: return new GH_Brep(brep);
                case Curve curve: return new GH_Curve(curve);
                case Surface surface: return new GH_Surface(Brep.CreateFromSurface(surface));
                case Point3d point: return new GH_Point(point);
                case Line line: return new GH_Line(line);
                default: return null;
            }
        }
    }

    public static class GH_FontServer
    {
        public static Font Standard { get; } = new Font(FontFamily.GenericSansSerif, 8f);

        /// <summary>The width in pixels GDI+ measures for the text.</summary>
        public static int StringWidth(string text, Font font)
        {
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
                return (int)Math.Ceiling(graphics.MeasureString(text ?? "", font).Width);
        }
    }

    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => "";
        public virtual Bitmap Icon => null;
        public virtual string Description => "";
        public virtual Guid Id => Guid.Empty;
        public virtual string AuthorName => "";
        public virtual string AuthorContact => "";
    }

    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }

    /// <summary>Keeps the icon and symbol registered per ribbon category.</summary>
    public class GH_ComponentServer
    {
        private readonly Dictionary<string, Bitmap> icons = new Dictionary<string, Bitmap>();
        private readonly Dictionary<string, char> symbols = new Dictionary<string, char>();

        public void AddCategoryIcon(string category, Bitmap icon) => icons[category] = icon;

        public void AddCategorySymbolName(string category, char symbol) => symbols[category] = symbol;

        /// <summary>HOST PART: the icon registered for the category, or null.</summary>
        public Bitmap GetCategoryIcon(string category) => icons.TryGetValue(category, out var icon) ? icon : null;

        /// <summary>HOST PART: the symbol registered for the category, or '\0'.</summary>
        public char GetCategorySymbolName(string category) => symbols.TryGetValue(category, out var symbol) ? symbol : '\0';
    }

    internal class GH_PreviewArgs : IGH_PreviewArgs
    {
        public GH_PreviewArgs(DisplayPipeline display, GH_Document document)
        {
            Display = display;
            Document = document;
        }

        public DisplayPipeline Display { get; }
        public GH_Document Document { get; }
    }
}
