// Stand-in of the host (Rhino), not the host: text entities, text dots and the text alignment enums.
using System;

namespace Rhino.DocObjects
{
    public enum TextHorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    public enum TextVerticalAlignment
    {
        Top,
        Middle,
        Bottom
    }
}

namespace Rhino.Geometry
{
    using Rhino.DocObjects;

    /// <summary>A line of text on a plane. RichText and PlainText are the same text here.</summary>
    public class TextEntity : GeometryBase
    {
        public TextEntity()
        {
        }

        public string RichText { get; set; } = string.Empty;

        public string PlainText
        {
            get => RichText;
            set => RichText = value;
        }

        public Plane Plane { get; set; } = Plane.WorldXY;
        public TextHorizontalAlignment TextHorizontalAlignment { get; set; }
        public TextVerticalAlignment TextVerticalAlignment { get; set; } = TextVerticalAlignment.Top;
        public double TextHeight { get; set; } = 1.0;
        public bool DrawForward { get; set; } = true;

        public override bool IsValid => !string.IsNullOrEmpty(RichText) && TextHeight > 0;

        public override bool Transform(Transform xform)
        {
            var plane = Plane;
            Point3d origin = xform.Apply(plane.Origin);
            Vector3d x = xform.ApplyToVector(plane.XAxis);
            Vector3d y = xform.ApplyToVector(plane.YAxis);
            TextHeight *= y.Length;
            Plane = new Plane(origin, x, y);
            return true;
        }

        /// <summary>The box of the text's rectangle, taking each character as 0.6 text heights wide.</summary>
        public override BoundingBox GetBoundingBox(bool accurate)
        {
            double width = 0.6 * TextHeight * (RichText ?? string.Empty).Length;
            double height = TextHeight;
            double x0 = TextHorizontalAlignment == TextHorizontalAlignment.Left ? 0
                : TextHorizontalAlignment == TextHorizontalAlignment.Center ? -width / 2 : -width;
            double y0 = TextVerticalAlignment == TextVerticalAlignment.Bottom ? 0
                : TextVerticalAlignment == TextVerticalAlignment.Middle ? -height / 2 : -height;
            var plane = Plane;
            return new BoundingBox(new[]
            {
                plane.PointAt(x0, y0), plane.PointAt(x0 + width, y0),
                plane.PointAt(x0, y0 + height), plane.PointAt(x0 + width, y0 + height)
            });
        }
    }

    /// <summary>A text label at a point, drawn at a fixed screen size.</summary>
    public class TextDot : GeometryBase
    {
        public TextDot(string text, Point3d location)
        {
            Text = text;
            Point = location;
        }

        public string Text { get; set; }
        public Point3d Point { get; set; }
        public string SecondaryText { get; set; }
        public int FontHeight { get; set; } = 14;

        public override bool IsValid => !string.IsNullOrEmpty(Text);

        public override bool Transform(Transform xform)
        {
            Point = xform.Apply(Point);
            return true;
        }

        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Point, Point);
    }
}

namespace Rhino.Geometry.Intersect
{
    // The namespace is imported by src/ and names nothing.
    internal static class IntersectNamespace
    {
    }
}

namespace Rhino.Collections
{
    // The namespace is imported by src/ and names nothing.
    internal static class CollectionsNamespace
    {
    }
}
