/*
 * Draws a pie chart in the Rhino viewport whose slices are the nested dashboard items, each sized
 * by its Value and painted in its Color. UpdateMesh turns those values into flat sector meshes in
 * world XY at the chart's width. It runs when NestedItems or FullWidth changes, and does nothing
 * while FullWidth is zero. On every draw, DrawItem copies those meshes onto a plane just in front
 * of the far clipping plane, so they land under the dashboard's screen anchor. It then draws one
 * label per slice and records one hit rectangle per slice, in slice order. Contains uses that
 * order to map a mouse hit back to the matching nested item.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel.Types;
using Zalbedex.Extensions;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.Json.Serialization;
using Rectangle = System.Drawing.Rectangle;
using Plane = Rhino.Geometry.Plane;
using Point = System.Drawing.Point;
using Point2d = Rhino.Geometry.Point2d;
using Point3d = Rhino.Geometry.Point3d;
using Line = Rhino.Geometry.Line;
using Mesh = Rhino.Geometry.Mesh;
using Rhino.Geometry.Intersect;
using Transform = Rhino.Geometry.Transform;

namespace Zalbedex.Dashboards
{
    public class DashboardItemPie : DashboardItem
    {
        private List<DashboardItem> _nestedItems;
        public double Thickness;
        private Plane constructionPlane;
        private DashboardCircleDiagram circleDiagram;
        private double _fullWidth;

        public List<DashboardItem> NestedItems
        {
            get => _nestedItems;
            set
            {
                if (_nestedItems != value)
                {
                    _nestedItems = value;
                    // Until DrawItem sets FullWidth, this call leaves the meshes empty, so the
                    // constructor's assignment alone builds nothing.
                    UpdateMesh();
                }
            }
        }

        public Arc Arc { get; set; }
        /// <summary>
        /// Rebuilding only on a real change lets repeated draws at the same size reuse the existing
        /// meshes. For example, a column width of 200 with indent 0 and Scale 1 gives a width of
        /// 100, a radius of 50 and a thickness of about 14.3.
        /// </summary>
        public double FullWidth { get => _fullWidth; set { if (_fullWidth != value) { _fullWidth = value; UpdateMesh(); } } }

        /// <summary>
        /// Puts every slice's hit area back to the base DefaultRectangle and recurses into the
        /// children, so stale areas from an earlier frame cannot catch the mouse.
        /// </summary>
        public override void ResetHitRectangle()
        {
            if (HitRectangles != null)
            {
                for (int i = 0; i < HitRectangles.Count; i++)
                {
                    HitRectangles[i] = DefaultRectangle;
                }
            }
            Children?.ForEach(c => c.ResetHitRectangle());
        }

        public List<Rectangle> HitRectangles { get; set; } = new List<Rectangle>();

        /// <summary>
        /// Sector meshes in world XY at diagram size, one per slice; DrawItem scales and moves
        /// copies and never changes these.
        /// </summary>
        public List<Mesh> DiagramMesh = new List<Mesh>();

        /// <summary>
        /// Rebuilt on each draw; entry i is the placed copy of DiagramMesh[i].
        /// </summary>
        private List<Mesh> DisplayMesh = new List<Mesh>();

        public List<double> dbValues = new List<double>();

        public DashboardItemPie(string name, string description, double minValue, double maxValue, double value, bool showChildren = true, Color? color = null, Color? textColor = null, int? priority = null, string units = "", int? digits = null, DashboardItem parent = null, List<DashboardItem> nestedItems = null)
            : base(name, description, minValue, maxValue, value, showChildren, color, textColor, priority, units, digits, parent)
        {
            NestedItems = nestedItems;
        }

        /// <summary>
        /// Default constructor is mandatory for Json serialization/deserialization
        /// </summary>
        public DashboardItemPie() { }

        /// <summary>
        /// Builds a pie item from another item; each argument left null or empty falls back to the
        /// source item's value.
        /// </summary>
        public static DashboardItemPie FromAnother(DashboardItem inheritedItem,
        string name = "",
        string description = "",
        double? minValue = null,
        double? maxValue = null,
        double? value = null,
        bool? showChildren = null,
        Color? color = null,
        Color? textColor = null,
        int? priority = null,
        DashboardItem parent = null,
        List<IGH_GeometricGoo> geometries = null,
        List<Guid> guids = null)
        {
            var clone = new DashboardItemPie()
            {
                Name = string.IsNullOrEmpty(name) ? inheritedItem.Name : name,
                Description = string.IsNullOrEmpty(description) ? inheritedItem.Description : description,
                Value = value ?? inheritedItem.Value,
                MinValue = minValue ?? inheritedItem.MinValue,
                MaxValue = maxValue ?? inheritedItem.MaxValue,
                Color = color ?? inheritedItem.Color,
                TextColor = textColor ?? inheritedItem.TextColor,
                Priority = priority ?? inheritedItem.Priority,
                ShowChildren = showChildren ?? inheritedItem.ShowChildren,
                AssociatedGeometry = geometries ?? inheritedItem.AssociatedGeometry,
                RhinoGuids = guids ?? inheritedItem.RhinoGuids,
                Parent = parent ?? inheritedItem.Parent
            };

            // Widens the range to include the value. For example, a value of 12 with min 0 and max
            // 10 ends with max 12, and min stays 0.
            if (inheritedItem.CapMinMax)
            {
                clone.MinValue = clone.Value < clone.MinValue ? clone.Value : clone.MinValue;
                clone.MaxValue = clone.Value > clone.MaxValue ? clone.Value : clone.MaxValue;
            }

            // The clone is added to the given parent's Children and sits one level deeper than
            // that parent; an inherited parent gets no such link.
            if (parent != null)
            {
                parent.Children.Add(clone);
                clone.NestedDepth = parent.NestedDepth + 1;
            }
            if (inheritedItem.Targets.Count > 0) { clone.Targets = inheritedItem.Targets; }
            return clone;
        }


        public override bool Contains(in int mouseX, in int mouseY, out DashboardItem hoveredItem, out DashboardItem selectedItem)
        {
            hoveredItem = null;
            // The pie itself is reported as the selection; only the hovered item tells slices
            // apart.
            selectedItem = this;
            if (Rectangle.Contains(mouseX, mouseY) && HitRectangles != null)
            {
                for (int i = 0; i < HitRectangles.Count; i++)
                {
                    if (HitRectangles[i].Contains(mouseX, mouseY))
                    {
                        // Hit rectangles are added in NestedItems order in DrawItem, so index i
                        // names the same slice in both lists.
                        hoveredItem = NestedItems[i];
                        return true;
                    }
                }
                // A point inside the chart's bounds but outside every label area counts as
                // hovering the pie itself.
                hoveredItem = this;
                return true;
            }
            return false;
        }

        public override void DrawItem(ref Point2d anchor, Dashboard dashboard, DisplayPipeline dp, int indent = 0)
        {
            DashboardMouseCallback mouseCallback = dashboard.MouseCallback;
            var isInCurrentViewport = dp.Viewport.Name == mouseCallback.HoverViewportName;
            bool isSelected = dashboard.SelectedItem == this;
            // Returns before any sizing, so the dashboard layout values are left unchanged for an
            // item without slices.
            if (NestedItems == null) { return; }

            // Setting FullWidth here is what first triggers UpdateMesh, and what rebuilds the
            // meshes when column width, indent or scale change.
            FullWidth = (dashboard._widthPerColumn / 2 - indent) * dashboard.Scale;
            dashboard._height = (int)(dashboard._widthPerColumn * 1.5);
            dashboard._widthPerColumn = (int)(dashboard._widthPerColumn * 1.5);
            // Because anchor is passed by ref, the caller sees it moved right by half the width
            // and down past the title line to the chart's centre area.
            anchor = new Point2d(anchor.X + FullWidth / 2, anchor.Y + dashboard._lineHeight + dashboard._padding + FullWidth / 2);

            var viewport = dp.Viewport;
            constructionPlane = viewport.ConstructionPlane();
            viewport.GetFrustumNearPlane(out Plane nearPlane);
            viewport.GetFrustumFarPlane(out Plane plane);

            // Picks the point one tenth of the way from the far-plane origin toward the near-plane
            // origin, deep in the view so the chart draws behind scene geometry.
            Point3d FarCenterPoint = new Line(plane.Origin, nearPlane.Origin).PointAt(0.1);
            Rectangle r = viewport.Bounds;
            Vector3d v = new Vector3d(anchor.X + FullWidth / 2, anchor.Y + FullWidth / 2, 0);
            plane.Origin = FarCenterPoint;

            // The scale is pixels per world unit at that depth; dividing pixel offsets by it turns
            // screen distances into world lengths there.
            viewport.GetWorldToScreenScale(plane.Origin, out double scale);
            
            double ScaleDown = 1 / scale;

            // Shifts the plane origin from the viewport centre to the screen position v; screen Y
            // grows downward, so the vertical offset is negated.
            Point3d DisplayPoint = plane.PointAt(
                 (-r.Width / 2 + v.X) / scale,
                 (r.Height / 2 - v.Y) / scale);

            plane.Origin = DisplayPoint;

            Rectangle = new Rectangle(
               (int)(anchor.X - FullWidth / 2),
               (int)(anchor.Y - (FullWidth / 2) - (dashboard._lineHeight + dashboard._padding)), (int)(FullWidth * 2), (int)(FullWidth * 2));

            DisplayMesh.Clear();

            // The text points are taken from circleDiagram, which only UpdateMesh creates, and both
            // lists are indexed by the same slice number i.
            List<Point3d> textPoints = circleDiagram.GetTextPoints();
            List<Point2d> translatedPoints = new List<Point2d>();

            for (int i = 0; i < DiagramMesh.Count; i++)
            {
                var mesh = DiagramMesh[i].DuplicateMesh();
                // Applying ScaleDown first and then the dashboard scale makes the mesh keep a
                // fixed pixel size whatever the zoom.
                mesh.Transform(Transform.Scale(Point3d.Origin, ScaleDown * dashboard.Scale));
                // ChangeBasis maps world XY coordinates into the display plane, so the flat mesh
                // lies facing the camera.
                mesh.Transform(Transform.ChangeBasis(plane, Plane.WorldXY));
                DisplayMesh.Add(mesh);

                textPoints[i].Transform(Transform.Scale(Point3d.Origin, ScaleDown * dashboard.Scale));
                textPoints[i].Transform(Transform.ChangeBasis(plane, Plane.WorldXY));
                // The label point is placed relative to v, with Y flipped to screen orientation.
                Point2d labelPoint = new Point2d(textPoints[i].X + v.X, v.Y - textPoints[i].Y);
                translatedPoints.Add(labelPoint);
            }

            HitRectangles.Clear();

            DrawExpandCross(anchor, dashboard, dp, indent, isInCurrentViewport, isSelected);

            // Assumes DisplayMesh holds a mesh for each nested item, which is so when the meshes
            // were built from the current NestedItems list.
            for (int i = 0; i < NestedItems.Count; i++)
            {
                var disp = new DisplayMaterial(NestedItems[i].Color);
                dp.DrawMeshShaded(DisplayMesh[i], disp);
                DrawText(translatedPoints[i], dashboard, dp, indent, NestedItems[i].Name);
                var labelBounds = dp.Measure2dText(NestedItems[i].Name, translatedPoints[i], true, 0.0, dashboard.FontSize, dashboard.FontBarDefault);
                // The hit area is three label widths wide and three font sizes tall, starting one
                // width to the left and one size up. For example, a 40-pixel label at X 100 is
                // clickable from 60 to 180.
                var area = new Rectangle(labelBounds.X - labelBounds.Width, labelBounds.Y - dashboard.FontSize, labelBounds.Width * 3, dashboard.FontSize * 3);
                HitRectangles.Add(area);
                
            }
        }

        public virtual void DrawText(Point2d anchor, Dashboard dashboard, DisplayPipeline dp, int indent, string text)
        {
            // Semi-transparent black, drawn under the text at four diagonal one-pixel offsets to
            // give an outline.
            Color shadow = Color.FromArgb(100, Color.Black);
            Color[] textColors =
            {
                    shadow,
                    shadow,
                    shadow,
                    shadow,
                    TextColor
                };

            int[] horizontalOffsets =
            {
                    -1,1,-1,1,0
                };

            int[] verticalOffsets =
            {
                    1,-1,-1,1,0
                };

            // firstRound picks how many shadow passes are drawn before the text, as for the bar text: one
            // for white text, none for dark text with an RGB sum of 315 or less, and all four for
            // other colours.
            int firstRound = TextColor == Color.White ? 3 : (TextColor.R + TextColor.G + TextColor.B <= 315 ? 4 : 0);
            // The last pass, index 4, has zero offsets and uses TextColor, so the text is drawn
            // over any shadows; index 3 is the single shadow at (+1, +1).
            for (int i = firstRound; i < textColors.Length; i++)
            {
                dp.Draw2dText(text,
                    textColors[i],
                    anchor +
                    new Point2d(horizontalOffsets[i] + 3 + indent + dashboard._frame,
                    (int)(dashboard._lineHeight / 2.0 - dashboard._fontSize / 2.0) + 2 + dashboard._textVerticalOffset + verticalOffsets[i]),
                    true,
                    dashboard._fontSize,
                    dashboard.FontBar);
            }
        }



        public void UpdateMesh()
        {
            if (FullWidth != 0)
            {
                dbValues.Clear();
                for (int i = 0; i < NestedItems.Count; i++)
                {
                    dbValues.Add(NestedItems[i].Value);
                }
                // The ring thickness is one seventh of the full width, and the radius is half of
                // it.
                Thickness = FullWidth / 7;
                circleDiagram = new DashboardCircleDiagram(FullWidth / 2, Thickness, Plane.WorldXY, dbValues);
                var sectors = circleDiagram.GetDiagram();

                // Minimum and maximum edge length are the same, so sector surfaces are split into
                // evenly sized faces.
                MeshingParameters meshingParameters = new MeshingParameters() { MaximumEdgeLength = 0.5.ToMeter(), MinimumEdgeLength = 0.5.ToMeter() };
                DiagramMesh.Clear();
                foreach (var sector in sectors)
                {
                    // Only the first surface of each sector is meshed, giving one mesh per value
                    // in dbValues order.
                    var mesh = Mesh.CreateFromSurface(sector.Surfaces[0], meshingParameters);
                    DiagramMesh.Add(mesh);
                }
            }

        }

    }
}
