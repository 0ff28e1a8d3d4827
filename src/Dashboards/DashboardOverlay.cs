using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;

namespace Zalbedex.Dashboards
{
  /// <summary>
  /// One dashboard drawn over the Rhino viewports. It holds the items, the layout values scaled for
  /// the screen that the items read and write while they draw, the mouse state shared with
  /// DashboardMouseCallback, and the display conduit that draws it all.
  /// </summary>
  public class Dashboard : DashboardProperties
  {
    /// <summary>
    /// Saved as int by GH_Dashboard_Show, so the values must not change.
    /// </summary>
    public enum LogoDisplay
    {
      Disabled = 0,
      None = 1,
      White = 2,
      Black = 3
    }

    /// <summary>
    /// Saved as int by GH_Dashboard_Show and used as the index of its "Draw Channel:" combo, so the
    /// values and their order must not change.
    /// </summary>
    public enum DrawChannel
    {
      Auto = 0,
      Overlay = 1,
      Foreground = 2
    }

    // The mouse-over box sits this far right of and below the cursor, clear of the pointer, and
    // has this margin around its text.
    private const int MOUSE_OVER_OFFSET = 15;
    private const int MOUSE_OVER_MARGIN = 4;

    /// <summary>
    /// The same corner as the X and Y defaults of DashboardProperties.
    /// </summary>
    public static Point DefaultAnchor { get; } = new Point(20, 30);

    /// <summary>
    /// Top-level items in drawing order; the first one is the root the context menu refers to.
    /// </summary>
    public List<DashboardItem> Items { get; set; } = new List<DashboardItem>();
    public bool Enabled { get; set; }

    private LogoDisplay logo = LogoDisplay.Disabled;

    public LogoDisplay Logo
    {
      get
      {
        return this.logo;
      }
      set
      {
        if (this.logo == value) return;
        this.logo = value;
        SetLinkLogo.SetLogo(this);
      }
    }

    /// <summary>
    /// true draws in the overlay channel, false in the foreground channel, and null (Auto) lets
    /// the conduit guess from the items' geometry.
    /// </summary>
    public bool? UseOverlayChannel { get; set; }

    public DashboardMouseCallback MouseCallback { get; }
    public DashboardConduit conduit;

    /// <summary>
    /// The item under the cursor; for a pie or partitioned item this is the hovered slice.
    /// </summary>
    public DashboardItem HighlightedItem { get; set; }
    /// <summary>
    /// The drawn row that holds the cursor, which is the pie or partitioned item itself when one of
    /// its slices is highlighted.
    /// </summary>
    public DashboardItem SelectedItem { get; set; }
    public DashboardTarget HighlightedTarget { get; set; }
    /// <summary>
    /// Whether the last drawn frame showed a highlight, so the mouse callback knows a redraw is due
    /// to clear it.
    /// </summary>
    public bool wasHighlighted;

    public int MaxItems { get; set; } = 1000;
    /// <summary>
    /// Room between columns; it also holds the pin marks drawn just right of each bar.
    /// </summary>
    public int ColumnSpacing { get; set; } = 10;

    // Per-frame layout in screen pixels. DrawDashboardOverlay resets the counters and UpdateScales
    // sets the sizes; the items then write to them while they draw.
    public int drawnItemsOnTheScreenCounter;
    public int columnCount;
    public int _height;
    public int _widthPerColumn;
    public int _lineHeight;
    public int _padding;
    public int _frame;
    public int _fontSize;
    public int _textVerticalOffset;

    /// <summary>
    /// The mouse callback and the conduit start disabled; the owning component enables them. The
    /// component may be null, e.g. for the temporary dashboard a legend bake uses. Dashboard Show
    /// passes null for properties, which it imports on every solve.
    /// </summary>
    public Dashboard(IGH_Component component, DashboardProperties properties = null)
    {
      this.MouseCallback = new DashboardMouseCallback(this) { Component = component };
      this.conduit = new DashboardConduit(this);
      this.UpdateScales();
    }

    /// <summary>
    /// Copies every value, the anchor included. Null fonts keep the current ones.
    /// </summary>
    public void ImportProperties(DashboardProperties properties)
    {
      this.Name = properties.Name;
      this.X = properties.X;
      this.Y = properties.Y;
      this.Width = properties.Width;
      this.Scale = properties.Scale;
      this.FontSize = properties.FontSize;
      this.FontBar = properties.FontBar ?? this.FontBar;
      this.FontDescription = properties.FontDescription ?? this.FontDescription;
      this.Padding = properties.Padding;
      this.LineHeight = properties.LineHeight;
      this.HorizontalOffset = properties.HorizontalOffset;
      this.Frame = properties.Frame;
      this.TextVerticalOffset = properties.TextVerticalOffset;
      this.ShowAllViewPorts = properties.ShowAllViewPorts;
      this.ShowTargets = properties.ShowTargets;
      this.BackgroundOpacity = properties.BackgroundOpacity;
      this.BackgroundColorOverride = properties.BackgroundColorOverride;
      this.ExtraPaddingAfterNested = properties.ExtraPaddingAfterNested;
      this.ShowPinObjects = properties.ShowPinObjects;
      this.UpdateScales();
    }

    /// <summary>
    /// Multiplies the base sizes by Scale, truncated to whole pixels. For example, LineHeight 17 at
    /// Scale 1.2 gives 20.
    /// </summary>
    public void UpdateScales()
    {
      this._lineHeight = (int) (this.LineHeight * this.Scale);
      this._padding = (int) (this.Padding * this.Scale);
      this._frame = (int) (this.Frame * this.Scale);
      this._fontSize = (int) (this.FontSize * this.Scale);
      this._textVerticalOffset = (int) (this.TextVerticalOffset * this.Scale);
      this._widthPerColumn = (int) (this.Width * this.Scale);
    }

    /// <summary>
    /// Links every item to this dashboard. Top-level items get depth 0 and no parent, so their
    /// siblings are the dashboard's items; nested items get their parent and its depth plus one.
    /// </summary>
    public void SetOwnerOnItems()
    {
      foreach (var item in this.Items)
        this.SetOwner(item, null, 0);
    }

    private void SetOwner(DashboardItem item, DashboardItem parent, int depth)
    {
      if (item == null) return;
      item.OwnerDashboard = this;
      item.Parent = parent;
      item.NestedDepth = depth;
      foreach (var child in item.Children)
        this.SetOwner(child, item, depth + 1);
    }

    /// <summary>
    /// Every item with all its nested children, depth first, collapsed ones included.
    /// </summary>
    public IEnumerable<DashboardItem> GetFlattenedItemList()
    {
      foreach (var item in this.Items.Where(i => i != null))
      {
        yield return item;
        foreach (var nested in item.GetAll())
          yield return nested;
      }
    }

    /// <summary>
    /// Only the items drawn on screen: children of collapsed items are skipped, as their hit
    /// rectangles are stale.
    /// </summary>
    private IEnumerable<DashboardItem> GetDrawnItems(IEnumerable<DashboardItem> items)
    {
      foreach (var item in items.Where(i => i != null))
      {
        yield return item;
        if (item.ShowChildren)
          foreach (var child in this.GetDrawnItems(item.Children))
            yield return child;
      }
    }

    /// <summary>
    /// The area drawn in the last frame: from the anchor, one column width plus spacing for each
    /// column, and the height the rows took plus the header row above the first one.
    /// </summary>
    public bool IsMouseInside(int x, int y)
    {
      if (!this.Enabled) return false;
      var area = new Rectangle(this.X, this.Y,
        (this.columnCount + 1) * (this._widthPerColumn + this.ColumnSpacing),
        this._height + this._lineHeight + this._padding);
      return area.Contains(x, y);
    }

    public void ResetHighlights()
    {
      this.HighlightedItem = null;
      this.SelectedItem = null;
      this.HighlightedTarget = null;
      foreach (var item in this.GetFlattenedItemList())
        item.PinnedMouseOver = false;
    }

    /// <summary>
    /// The first drawn item that contains the point becomes the selected row and gives the
    /// highlighted item; the first target marker under the point becomes the highlighted target.
    /// </summary>
    public void UpdateHighlightedItem(int x, int y)
    {
      bool found = false;
      foreach (var item in this.GetDrawnItems(this.Items))
      {
        item.PinnedMouseOver = item.ContainsPin(x, y);
        if (!found && item.Contains(x, y, out DashboardItem hoveredItem, out DashboardItem selectedItem))
        {
          found = true;
          this.HighlightedItem = hoveredItem;
          this.SelectedItem = selectedItem;
        }

        // Target markers are only drawn, and their rectangles only current, when ShowTargets is on.
        if (this.ShowTargets && this.HighlightedTarget == null)
          this.HighlightedTarget = item.GetHighlightedTarget(x, y);
      }
    }

    /// <summary>
    /// Lets the user pick the anchor on screen: the picked point is projected to pixels in the
    /// active viewport. Returns false, leaving X and Y, when the pick is cancelled.
    /// </summary>
    public bool SetAnchor()
    {
      var gp = new GetPoint();
      gp.SetCommandPrompt("Pick the top left corner of the dashboard");
      gp.AcceptNothing(false);
      if (gp.Get() != GetResult.Point)
        return false;

      Point2d client = RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.WorldToClient(gp.Point());
      this.X = (int) client.X;
      this.Y = (int) client.Y;
      RhinoDoc.ActiveDoc.Views.Redraw();
      return true;
    }

    /// <summary>
    /// Draws one frame of the dashboard in the given pipeline: the items from the anchor down,
    /// then, in the viewport under the cursor, the mouse-over text and the leader line, then the
    /// logo.
    /// </summary>
    public void DrawDashboardOverlay(DisplayPipeline dp)
    {
      if (!this.Enabled) return;
      if (!this.ShowAllViewPorts && dp.Viewport.Name != RhinoDoc.ActiveDoc.Views.ActiveView?.ActiveViewport.Name)
        return;

      // The items add to these while they draw, and a pie item grows the column width, so all
      // of them start from the base values each frame.
      this.drawnItemsOnTheScreenCounter = 0;
      this.columnCount = 0;
      this._height = 0;
      this.UpdateScales();

      var anchor = new Point2d(this.X, this.Y);
      foreach (var item in this.Items)
        item?.DrawItem(ref anchor, this, dp);

      // Rows pushed down by ExtraPaddingAfterNested are not counted in _height; the anchor left
      // below the last row includes them, so the drawn area reaches at least that far.
      this._height = Math.Max(this._height, (int) (anchor.Y - this.Y));

      if (dp.Viewport.Name == this.MouseCallback.HoverViewportName)
      {
        this.DrawMouseOverText(dp);
        // The line starts at the right edge of the selected row: DrawLine adds Width to the x.
        if (this.HighlightedItem != null && this.SelectedItem != null && this.HighlightedItem.ShowMouseOverLine)
          this.HighlightedItem.DrawLine(
            new Point2d(this.SelectedItem.Rectangle.Right - this.Width, this.SelectedItem.Rectangle.Y + this._lineHeight / 2),
            this, dp);
      }

      SetLinkLogo.DrawSprite(this, dp);
      this.wasHighlighted = this.HighlightedItem != null || this.HighlightedTarget != null;
    }

    /// <summary>
    /// A box next to the cursor with the highlighted target's name, description and value, or
    /// else the highlighted item's description and value with its units, e.g. "area: 4 m2".
    /// </summary>
    private void DrawMouseOverText(DisplayPipeline dp)
    {
      string[] lines;
      if (this.HighlightedTarget != null)
        lines = new[]
        {
          this.HighlightedTarget.Name,
          this.HighlightedTarget.Description,
          this.HighlightedTarget.ValueFormatted + " " + this.HighlightedTarget.Units
        };
      else if (this.HighlightedItem != null)
        lines = new[]
        {
          this.HighlightedItem.Description,
          this.HighlightedItem.PreUnits + " " + this.HighlightedItem.ValueFormatted + " " + this.HighlightedItem.Units
        };
      else
        return;

      string text = string.Join("\n", lines.Where(l => !string.IsNullOrWhiteSpace(l)).Select(l => l.Trim()));
      if (text.Length == 0) return;

      var location = new Point2d(this.MouseCallback.Point.X + MOUSE_OVER_OFFSET,
        this.MouseCallback.Point.Y + MOUSE_OVER_OFFSET);
      Rectangle box = dp.Measure2dText(text, location, false, 0, this._fontSize, this.FontDescription);
      box.Inflate(MOUSE_OVER_MARGIN, MOUSE_OVER_MARGIN);
      dp.Draw2dRectangle(box, Color.Black, 1, Color.FromArgb(230, Color.White));
      dp.Draw2dText(text, Color.Black, location, false, this._fontSize, this.FontDescription);
    }

    /// <summary>
    /// The Auto guess, as GH_Dashboard_Show makes it on solving: the overlay channel unless a valid
    /// mesh with vertex colours is among the items' geometry.
    /// </summary>
    private bool GuessOverlayChannel()
    {
      return !this.GetFlattenedItemList().Any(it => it.AssociatedGeometry != null &&
                                                   it.AssociatedGeometry.OfType<GH_Mesh>().Any(m =>
                                                     m.IsValid && m.Value.VertexColors?.Any() == true));
    }

    /// <summary>
    /// Draws the dashboard in the overlay or the foreground channel as UseOverlayChannel says,
    /// and the 3D previews of the highlighted item and of the pinned items with the scene.
    /// </summary>
    public class DashboardConduit : DisplayConduit
    {
      private readonly Dashboard dashboard;

      internal DashboardConduit(Dashboard dashboard)
      {
        this.dashboard = dashboard;
      }

      protected override void PostDrawObjects(DrawEventArgs e)
      {
        if (!this.dashboard.Enabled) return;
        this.dashboard.HighlightedItem?.DrawRhinoGeometries(e.Display);
        // A highlighted item that is also pinned is drawn once.
        foreach (var item in this.dashboard.GetFlattenedItemList()
                   .Where(i => i.PinnedPreview && i != this.dashboard.HighlightedItem))
          item.DrawRhinoGeometries(e.Display);
      }

      protected override void DrawOverlay(DrawEventArgs e)
      {
        if (this.dashboard.UseOverlayChannel ?? this.dashboard.GuessOverlayChannel())
          this.dashboard.DrawDashboardOverlay(e.Display);
      }

      protected override void DrawForeground(DrawEventArgs e)
      {
        if (!(this.dashboard.UseOverlayChannel ?? this.dashboard.GuessOverlayChannel()))
          this.dashboard.DrawDashboardOverlay(e.Display);
      }
    }
  }
}
