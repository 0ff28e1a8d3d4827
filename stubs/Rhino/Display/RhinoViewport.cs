// Stand-in of the host (Rhino), not the host: a viewport with a plain top-view camera, where world X/Y
// map to client pixels by a scale (pixels per unit) around a centre (the world point at the client centre).
using System;
using System.Drawing;
using Rhino.Geometry;

namespace Rhino.Display
{
    public class RhinoViewport
    {
        private const double FrustumHalfDepth = 1000;

        private readonly Size clientSize;
        private double scale = 10;
        private Point3d center = Point3d.Origin;

        internal RhinoViewport(string name, Size clientSize)
        {
            Name = name;
            this.clientSize = clientSize;
        }

        public string Name { get; }

        public Rectangle Bounds => new Rectangle(Point.Empty, clientSize);

        public Point2d WorldToClient(Point3d worldPoint)
        {
            return new Point2d(
                clientSize.Width / 2.0 + (worldPoint.X - center.X) * scale,
                clientSize.Height / 2.0 - (worldPoint.Y - center.Y) * scale);
        }

        /// <summary>The view fills the screen from its top-left corner, so the point stays as it is.</summary>
        public Point ClientToScreen(Point clientPoint)
        {
            return clientPoint;
        }

        public bool GetWorldToScreenScale(Point3d pointInFrustum, out double pixelsPerUnit)
        {
            pixelsPerUnit = scale;
            return true;
        }

        public Plane ConstructionPlane()
        {
            return Plane.WorldXY;
        }

        public bool GetFrustumNearPlane(out Plane nearPlane)
        {
            nearPlane = new Plane(new Point3d(center.X, center.Y, FrustumHalfDepth), Vector3d.ZAxis);
            return true;
        }

        public bool GetFrustumFarPlane(out Plane farPlane)
        {
            farPlane = new Plane(new Point3d(center.X, center.Y, -FrustumHalfDepth), Vector3d.ZAxis);
            return true;
        }

        /// <summary>Centres the box and scales so its X/Y extent fills 90% of the client area.</summary>
        public bool ZoomBoundingBox(BoundingBox box)
        {
            if (!box.IsValid) return false;
            center = box.Center;
            var dx = box.Max.X - box.Min.X;
            var dy = box.Max.Y - box.Min.Y;
            var fit = Math.Min(dx > 0 ? clientSize.Width / dx : double.MaxValue, dy > 0 ? clientSize.Height / dy : double.MaxValue);
            if (fit < double.MaxValue) scale = 0.9 * fit;
            return true;
        }
    }
}
