// Stand-in of the host (Rhino), not the host: records every draw call it gets and paints the 2D ones
// on the view's Bitmap with GDI+; 3D calls are only recorded.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Display
{
    public class DisplayPipeline
    {
        public static event EventHandler<DrawEventArgs> DrawForeground;

        private readonly Bitmap bitmap;

        // HOST PART: a pipeline that paints on the given bitmap for the given viewport (a view redraw
        // makes one; tests may make their own).
        public DisplayPipeline(RhinoViewport viewport, Bitmap bitmap)
        {
            Viewport = viewport;
            this.bitmap = bitmap;
        }

        public RhinoViewport Viewport { get; }

        // HOST PART: every draw call in the order received, with its arguments.
        public List<(string Name, object[] Args)> Calls { get; } = new List<(string Name, object[] Args)>();

        internal void RaiseDrawForeground()
        {
            DrawForeground?.Invoke(this, new DrawEventArgs(this));
        }

        internal static void ClearDrawForeground()
        {
            DrawForeground = null;
        }

        private void Record(string name, params object[] args)
        {
            Calls.Add((name, args));
        }

        private Graphics CreateGraphics()
        {
            var g = Graphics.FromImage(bitmap);
            g.TextRenderingHint = TextRenderingHint.AntiAlias;
            return g;
        }

        private static Font CreateFont(string fontFace, int height)
        {
            return new Font(string.IsNullOrEmpty(fontFace) ? "Arial" : fontFace, Math.Max(1, height), GraphicsUnit.Pixel);
        }

        /// <summary>The text's box at the point: centred on it when middleJustified, else from its top-left.</summary>
        private static Rectangle Place(Graphics g, string text, Font font, Point2d point, bool middleJustified)
        {
            var size = g.MeasureString(text ?? "", font, PointF.Empty, StringFormat.GenericTypographic);
            var width = (int)Math.Ceiling(size.Width);
            var height = (int)Math.Ceiling(size.Height);
            var x = (int)Math.Round(point.X);
            var y = (int)Math.Round(point.Y);
            return middleJustified ? new Rectangle(x - width / 2, y - height / 2, width, height) : new Rectangle(x, y, width, height);
        }

        public void Draw2dRectangle(Rectangle rectangle, Color strokeColor, int thickness, Color fillColor)
        {
            Record(nameof(Draw2dRectangle), rectangle, strokeColor, thickness, fillColor);
            using (var g = CreateGraphics())
            {
                using (var brush = new SolidBrush(fillColor)) g.FillRectangle(brush, rectangle);
                if (thickness > 0)
                    using (var pen = new Pen(strokeColor, thickness)) g.DrawRectangle(pen, rectangle);
            }
        }

        public void Draw2dText(string text, Color color, Point2d screenCoordinate, bool middleJustified, int height)
        {
            Record(nameof(Draw2dText), text, color, screenCoordinate, middleJustified, height);
            PaintText(text, color, screenCoordinate, middleJustified, height, null);
        }

        public void Draw2dText(string text, Color color, Point2d screenCoordinate, bool middleJustified, int height, string fontface)
        {
            Record(nameof(Draw2dText), text, color, screenCoordinate, middleJustified, height, fontface);
            PaintText(text, color, screenCoordinate, middleJustified, height, fontface);
        }

        private void PaintText(string text, Color color, Point2d point, bool middleJustified, int height, string fontface)
        {
            using (var g = CreateGraphics())
            using (var font = CreateFont(fontface, height))
            using (var brush = new SolidBrush(color))
            {
                var box = Place(g, text, font, point, middleJustified);
                g.DrawString(text ?? "", font, brush, box.Location, StringFormat.GenericTypographic);
            }
        }

        public Rectangle Measure2dText(string text, Point2d definitionPoint, bool middleJustified, double rotationRadians, int height, string fontFace)
        {
            Record(nameof(Measure2dText), text, definitionPoint, middleJustified, rotationRadians, height, fontFace);
            using (var g = CreateGraphics())
            using (var font = CreateFont(fontFace, height))
                return Place(g, text, font, definitionPoint, middleJustified);
        }

        public void Draw2dLine(Point from, Point to, Color color, float thickness)
        {
            Record(nameof(Draw2dLine), from, to, color, thickness);
            using (var g = CreateGraphics())
            using (var pen = new Pen(color, thickness))
                g.DrawLine(pen, from, to);
        }

        /// <summary>
        /// Nothing is painted for 3D calls here, while Rhino renders them in the view.
        /// </summary>
        public void DrawBrepShaded(Brep brep, DisplayMaterial material) => Record(nameof(DrawBrepShaded), brep, material);

        public void DrawMeshShaded(Mesh mesh, DisplayMaterial material) => Record(nameof(DrawMeshShaded), mesh, material);

        public void DrawMeshFalseColors(Mesh mesh) => Record(nameof(DrawMeshFalseColors), mesh);

        public void DrawCurve(Curve curve, Color color, int thickness) => Record(nameof(DrawCurve), curve, color, thickness);

        public void DrawPolyline(IEnumerable<Point3d> polyline, Color color, int thickness) => Record(nameof(DrawPolyline), polyline, color, thickness);

        public void DrawPoint(Point3d point) => Record(nameof(DrawPoint), point);

        public void DrawLine(Line line, Color color, int thickness) => Record(nameof(DrawLine), line, color, thickness);

        public void DrawObject(RhinoObject rhinoObject) => Record(nameof(DrawObject), rhinoObject);

        public void DrawBrepWires(Brep brep, Color color) => Record(nameof(DrawBrepWires), brep, color);

        public void DrawBrepWires(Brep brep, Color color, int wireDensity) => Record(nameof(DrawBrepWires), brep, color, wireDensity);

        public void DrawMeshWires(Mesh mesh, Color color) => Record(nameof(DrawMeshWires), mesh, color);

        public void Draw3dText(Text3d text, Color color) => Record(nameof(Draw3dText), text, color);
    }
}
