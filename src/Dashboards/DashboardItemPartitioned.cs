/*
 * Draws a dashboard row as one horizontal bar split into coloured segments, one per non-null
 * nested item, and maps the mouse back to those segments. FromAnother copies an existing item's
 * settings into a partitioned item and can attach it to a parent. DrawItem lays out the row, sizes
 * each segment and calls DrawBar once per segment. DrawBar reads and advances the segmentWidth and
 * segmentOffset fields and appends to HitRectangles. Contains later reads HitRectangles, so its
 * answers reflect the most recent draw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Display;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;

namespace Zalbedex.Dashboards
{
    public class DashboardItemPartitioned : DashboardItem
    {
        /// <summary>
        /// Width in pixels of the segment being drawn; DrawItem sets it just before each DrawBar
        /// call.
        /// </summary>
        private int segmentWidth = 0;
        /// <summary>
        /// Running x offset of the next segment from the bar's left edge; DrawItem resets it to
        /// zero on each draw and DrawBar adds each segment's width to it.
        /// </summary>
        private int segmentOffset = 0;

        /// <summary>
        /// Items whose values become the bar's segments, in drawing order; a null entry gets
        /// neither a segment nor a hit rectangle.
        /// </summary>
        public List<DashboardItem> NestedItems { get; set; }

        /// <summary>
        /// Resets this item's own rectangles and recurses into the children, so a row that is not
        /// drawn stops matching mouse positions from an earlier frame.
        /// </summary>
        public override void ResetHitRectangle()
        {
            HitRectangles?.ForEach(r => r = DefaultRectangle);
            Rectangle = DefaultRectangle;
            PinObjectRectangle = DefaultRectangle;
            Children?.ForEach(c => c.ResetHitRectangle());
        }

        /// <summary>
        /// Holds one rectangle per drawn segment and is cleared and refilled on every DrawItem
        /// call; Contains relies on its index order matching the non-null entries of NestedItems.
        /// </summary>
        public List<Rectangle> HitRectangles { get; set; } = new List<Rectangle>();

        /// <summary>
        /// Constructor
        /// </summary>
        public DashboardItemPartitioned() : base() { }

        /// <summary>
        /// Constructs a new instance from an existing instance
        /// </summary>
        public static DashboardItemPartitioned FromAnother(
            DashboardItem inheritedItem,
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
            List<Guid> guids = null,
            int? digits = null,
            bool? showMouseOverLine = null,
            bool? showValueInName = null,
            string units = ""
            )
        {
            // A nullable argument overrides the inherited value only when it is supplied, and
            // empty strings fall back to the inherited name, description and units. NestedItems
            // and HitRectangles are not taken from the inherited item.
            var newItem = new DashboardItemPartitioned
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
                Parent = parent ?? inheritedItem.Parent,
                AssociatedGeometry = geometries ?? inheritedItem.AssociatedGeometry,
                ShowValueInName = showValueInName ?? inheritedItem.ShowValueInName,
                ShowMouseOverLine = showMouseOverLine ?? inheritedItem.ShowMouseOverLine,
                Digits = digits ?? inheritedItem.Digits,
                Units = string.IsNullOrEmpty(units) ? inheritedItem.Units : units,
                PinnedPreview = inheritedItem.PinnedPreview
            };

            // Widens the range to include the value. For example, Value 120 with MinValue 0 and
            // MaxValue 100 gives MaxValue 120, while a value already inside the range leaves both
            // bounds unchanged.
            if (inheritedItem.CapMinMax)
            {
                newItem.MinValue = (newItem.Value < newItem.MinValue) ? newItem.Value : newItem.MinValue;
                newItem.MaxValue = (newItem.Value > newItem.MaxValue) ? newItem.Value : newItem.MaxValue;
            }

            // Only an explicit parent registers the new item as a child and sets its depth. A
            // parent inherited from the source item is assigned, but the item is not added to that
            // parent's Children.
            if (parent is not null)
            {
                parent.Children.Add(newItem);
                newItem.NestedDepth = parent.NestedDepth + 1;
            }

            // The list reference itself is assigned, so both items share one Targets list
            // afterwards.
            if (inheritedItem.Targets.Count > 0)
                newItem.Targets = inheritedItem.Targets;

            return newItem;
        }

        /// <summary>
        /// Checks whether the mouse is over this item or one of its partitions
        /// </summary>
        public override bool Contains(in int mouseX, in int mouseY, out DashboardItem hoveredItem, out DashboardItem selectedItem)
        {
            // selectedItem is this on every path, including a false return. hoveredItem stays null
            // when the point is inside the bar but over no segment.
            hoveredItem = null;
            selectedItem = this;

            // Null nested items get no rectangle, so HitRectangles[i] maps to the i-th non-null
            // nested item.
            if (Rectangle.Contains(mouseX, mouseY) && HitRectangles != null)
            {
                for (int i = 0; i < HitRectangles.Count; i++)
                {
                    if (HitRectangles[i].Contains(mouseX, mouseY))
                    {
                        hoveredItem = NestedItems.Where(it => it != null).ElementAt(i);
                        return true;
                    }
                }

                // The point is on the bar but not on any segment, for example in a gap between
                // segments or on the frame.
                return true;
            }

            // The pin mark area is checked only when the bar rectangle misses, and it reports this
            // item itself as hovered.
            if (PinObjectRectangle.Contains(mouseX, mouseY))
            {
                hoveredItem = this;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Draws an individual Dashboard item
        /// </summary>
        public override void DrawItem(ref Point2d anchor, Dashboard dashboard, DisplayPipeline dp, int indent = 0)
        {
            // The counter is incremented on every call before the comparison. When the count
            // reaches MaxItems, or the next row would come within 30 pixels of the active view's
            // bottom, the row starts a new column at the top instead of moving down. Only the
            // downward case adds to the dashboard height.
            if (dashboard.drawnItemsOnTheScreenCounter++ >= dashboard.MaxItems || (anchor.Y + dashboard._lineHeight + dashboard._padding >= Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ScreenRectangle.Height - 30))
            {
                anchor.X += dashboard._widthPerColumn + dashboard.ColumnSpacing;
                anchor.Y = dashboard.Y + dashboard._lineHeight + dashboard._padding;
                dashboard.columnCount++;
            }
            else
            {
                dashboard._height += dashboard._lineHeight + dashboard._padding;
                anchor.Y += dashboard._lineHeight + dashboard._padding;
            }

            // Nested rows are narrowed by their indent so that their right edges line up with the
            // column.
            int barWidth = dashboard._widthPerColumn - indent;

            Rectangle = new Rectangle((int)(anchor.X + indent), (int)anchor.Y, barWidth, dashboard._lineHeight);

            var mouseCallback = dashboard.MouseCallback;
            // Selection highlighting shows only in the viewport the mouse is over.
            bool isInCurrentViewport = dp.Viewport.Name == mouseCallback.HoverViewportName;
            bool isSelected = dashboard.SelectedItem == this;
            Color backgroundColor = (isSelected && isInCurrentViewport) ? Color.FromArgb(230, 225, 225, 225) : Color;

            // Without nested items the row rectangle is set, but nothing is drawn and no children
            // are visited.
            if (NestedItems == null) return;

            // Total of all segment values. It becomes the full-bar scale when CapMinMax is set, or
            // when MaxValue is negative with a magnitude smaller than the sum.
            double sum = NestedItems.Where(it => it != null).Select(it => it.Value).Sum();
            DrawBackgroundRectangle(anchor, dashboard, dp, indent, backgroundColor, barWidth);

            // Leaves room for the frame so that the segments fit inside the background.
            barWidth -= dashboard._frame;
            // Both must start fresh on each draw; otherwise segments would keep shifting right and
            // HitRectangles would grow every frame.
            segmentOffset = 0;
            HitRectangles.Clear();

            double barStartX = anchor.X;
            for (int i = 0; i < NestedItems.Count; i++)
            {
                if (NestedItems[i] != null)
                {
                    bool isHighlighted = dashboard.HighlightedItem == NestedItems[i];
                    // Scales each value to the bar width. Without CapMinMax the scale is MaxValue,
                    // or the larger of sum and the absolute value of MaxValue when MaxValue is
                    // negative; with CapMinMax the scale is sum. For example, values 20 and 30 in
                    // a 200-pixel bar give 40 and 60 pixels against MaxValue 100, or 80 and 120
                    // against the sum 50. The int cast truncates.
                    segmentWidth = (int)(NestedItems[i].Value / (!CapMinMax ? (MaxValue < 0) ? Math.Max(sum, Math.Abs(MaxValue)) : MaxValue : sum) * barWidth);

                    // Each later segment starts one more pixel to the right, and every segment
                    // except the last is one pixel narrower, which leaves one-pixel gaps between
                    // segments.
                    if (i > 0)
                        anchor.X++;
                    if (i < NestedItems.Count - 1)
                        segmentWidth--;

                    Color foregroundColor = (isHighlighted && isInCurrentViewport) ? Color.FromArgb(230, 225, 225, 225) : NestedItems[i].Color;
                    DrawBar(anchor, dashboard, dp, indent, foregroundColor);
                }
            }
            // Restores the bar's left edge, undoing the per-segment pixel shifts, before the text,
            // marks and children are drawn.
            anchor.X = barStartX;

            // These are drawn after the segments so that the marks and text sit on top of them.
            DrawPinnedMark(anchor, dashboard, dp, indent);
            DrawBarText(anchor, dashboard, dp, indent);
            DrawExpandCross(anchor, dashboard, dp, indent, isInCurrentViewport, isSelected);

            // Children share the ref anchor, so each one moves it down, or into a new column,
            // before the next child is drawn.
            if (ShowChildren)
            {
                foreach (var item in Children)
                {
                    if (item != null)
                        item.DrawItem(ref anchor, dashboard, dp, indent + dashboard.HorizontalOffset);
                }

                if (Children.Count > 0)
                    anchor.Y += dashboard._padding * dashboard.ExtraPaddingAfterNested;
            }
            else
            {
                // Hidden children get their rectangles reset so that Contains cannot match them at
                // positions from an earlier draw.
                Children.ForEach(c => { if (c != null) c.ResetHitRectangle(); } );
            }
        }

        /// <summary>
        /// Relies on segmentWidth and segmentOffset having been set by DrawItem, so it must only
        /// be called from there, in segment order.
        /// </summary>
        public override void DrawBar(Point2d anchor, Dashboard dashboard, DisplayPipeline dp, int indent, Color foregroundColor)
        {
            // The rectangle is inset by the frame on the left, top and bottom. Its left edge is
            // the bar start plus the indent, the frame and the offset accumulated from earlier
            // segments.
            Rectangle barHitRectangle = new Rectangle((int)(anchor.X + indent + dashboard._frame + segmentOffset), (int)anchor.Y + dashboard._frame, segmentWidth - dashboard._frame, dashboard._lineHeight - dashboard._frame * 2);
            dp.Draw2dRectangle(barHitRectangle, Color.Black, 0, foregroundColor);
            HitRectangles.Add(barHitRectangle);
            segmentOffset += segmentWidth;
        }
    }
}
