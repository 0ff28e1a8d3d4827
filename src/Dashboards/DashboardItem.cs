/*
 * Models one bar of a tree-shaped dashboard as a Grasshopper goo value: a value on a min–max range
 * with name, colour, optional targets, child items and linked geometry. DrawItem walks the tree in
 * screen space, moving a shared anchor passed by reference down one column and wrapping to the
 * next, while it draws each bar, its text, target markers, pin mark and expand sign. The drawing
 * also records Rectangle, PinObjectRectangle and each target's Rectangle, which Contains,
 * ContainsPin and GetHighlightedTarget later test against mouse positions. DrawItem3d repeats the
 * layout as model geometry for BakeLegend, and the tree helpers built on GetAll expand, collapse
 * or pin whole branches. GH_ISerializable stores name, description, colour and the child tree as
 * JSON, and Read relinks the children to their parents.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using GH_IO;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Zalbedex.Extensions;
using Zalbedex.Helpers;
using Zalbedex.Helpers.Basic;
using Zalbedex.Helpers.GrasshopperHelper;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Zalbedex.Dashboards
{
  /// <summary>
  /// Parent and NestedDepth are set by hand: NestedDepth changes only in the second constructor, in
  /// FromAnother when a parent is passed, and in Read; everything else leaves it at 0.
  /// </summary>
  [Serializable]
  public class DashboardItem : IGH_Goo, GH_ISerializable
  {
    /// <summary>
    /// Union of the boxes of the non-null associated geometry, rebuilt by each UpdateBoundingBox
    /// call; it is reset to null there and stays null when the list is null or empty.
    /// </summary>
    public BoundingBox? Boundingbox;
    /// <summary>
    /// Gap in pixels between the right end of the bar and the pin marker.
    /// </summary>
    private const int PIN_MARK_SPACER = 3;
    /// <summary>
    /// Side length in pixels of the square pin marker.
    /// </summary>
    private const int PIN_MARK_DIM = 6;

    public string Name { get; set; }
    public string Description { get; set; } = "";
    public double Value { get; set; }
    public string ValueFormatted => StringHelper.GetFormattedValue(this.Value, this.Digits);
    /// <summary>
    /// When true, the constructors and FromAnother widen the range to include Value, and bar fill
    /// fractions are clamped at 1 (they have no lower clamp).
    /// </summary>
    public bool CapMinMax { get; set; } = true;
    public bool ShowValueInName { get; set; }
    public double MinValue { get; set; }
    public double MaxValue { get; set; }
    /// <summary>
    /// Color exposes no setters, so the nested converter rebuilds it from A, R, G and B when JSON
    /// is read.
    /// </summary>
    [JsonConverter(typeof(ColorJsonConverter))]
    public Color Color { get; set; }
    public DashboardProperties DefaultProperties { get; set; }
    /// <summary>
    /// Left out of the JSON, so children restored by Read keep the default colour value here.
    /// </summary>
    [JsonIgnore]
    public Color TextColor { get; set; }

    private List<DashboardTarget> targets = new List<DashboardTarget>();

    /// <summary>
    /// Assigning a list points every target's Parent at this item; targets added to the returned
    /// list later are not reparented.
    /// </summary>
    public List<DashboardTarget> Targets
    {
      get
      {
        return this.targets;
      }
      set
      {
        this.targets = value;
        foreach (DashboardTarget target in this.targets)
          target.Parent = this;
      }
    }

    /// <summary>
    /// Not in the JSON; Read sets it again for each restored child.
    /// </summary>
    [JsonIgnore]
    public DashboardItem Parent { get; set; }
    [JsonIgnore]
    public int Priority { get; set; }

    /// <summary>
    /// Decides whether DrawItem and DrawItem3d recurse into Children; when it is false DrawItem
    /// clears the children's hit rectangles.
    /// </summary>
    [JsonIgnore]
    public virtual bool ShowChildren
    {
      get
      {
        return this.showChildren;
      }
      set
      {
        this.showChildren = value;
      }
    }

    /// <summary>
    /// Set for all descendants by PinAllNested; DrawPinnedMark uses it to pick the marker colour.
    /// </summary>
    [JsonIgnore]
    public bool PinnedPreview { get; set; }
    /// <summary>
    /// Picks the lighter green or grey for the pin marker.
    /// </summary>
    public bool PinnedMouseOver { get; set; }
    /// <summary>
    /// Limits how many levels of child geometry DrawRhinoGeometries draws; -1 means no limit.
    /// </summary>
    [JsonIgnore]
    public int PreviewNestedGeometriesDepth { get; set; }
    public List<DashboardItem> Children { get; set; } = new();

    /// <summary>
    /// Screen rectangle of the bar's background from the last draw, in client pixels; Contains
    /// tests the mouse against it.
    /// </summary>
    [JsonIgnore]
    public Rectangle Rectangle { get; set; }

    /// <summary>
    /// Zero-sized, so Rectangle.Contains is false for every point once a rectangle is reset to it.
    /// </summary>
    [JsonIgnore]
    protected static readonly Rectangle DefaultRectangle = new(0, 0, 0, 0);
    /// <summary>
    /// Set only by DrawPinnedMark and ResetHitRectangle; while it is Empty, ContainsPin returns
    /// false.
    /// </summary>
    protected Rectangle PinObjectRectangle { get; set; } = Rectangle.Empty;
    private bool showChildren = true;
    /// <summary>
    /// Callbacks keyed by string; the parameterless constructor sets an empty dictionary.
    /// </summary>
    [JsonIgnore] public Dictionary<string, RightClickEventHandler> RightClickMenuItems { get; set; }
    public delegate void RightClickEventHandler(object sender, DashboardItemEventArgs e);

    public class DashboardItemEventArgs : EventArgs
    {
      public DashboardItem Item { get; set; }

      public DashboardItemEventArgs(DashboardItem item)
      {
        Item = item;
      }
    }

    /// <summary>
    /// Every other constructor chains to this one, and JSON deserialization and FromAnother call it
    /// directly.
    /// </summary>
    public DashboardItem()
    {
      RightClickMenuItems = new Dictionary<string, RightClickEventHandler>();
    }

    /// <summary>
    /// isVisible, positionOnPanorama and showOnRegularTarget are accepted for the callers and not
    /// stored. Null rightClickEvents or highlightMesh keep the empty dictionary and list. A
    /// subTransparency is baked into the vertex colours of the given meshes, as FromAnother does.
    /// </summary>
    public DashboardItem(string name, string description, double minValue, double maxValue, double value,
      bool isVisible, Color barColor, Color textColor, int decimals, string units, Point3d? positionOnPanorama,
      DashboardItem parent, bool showOnRegularTarget, Dictionary<string, RightClickEventHandler> rightClickEvents,
      double? subTransparency, List<IGH_GeometricGoo> highlightMesh)
      : this()
    {
      Name = name;
      Description = description;
      MinValue = minValue;
      MaxValue = maxValue;
      Value = value;
      Color = barColor;
      TextColor = textColor;
      Digits = decimals;
      Units = units;
      // Only Parent is set here: the parent's Children list is left as it is and NestedDepth stays
      // 0, unlike the other constructor.
      Parent = parent;
      // A null argument keeps the empty dictionary from the parameterless constructor.
      RightClickMenuItems = rightClickEvents ?? RightClickMenuItems;
      AssociatedGeometry = highlightMesh ?? AssociatedGeometry;
      MeshTransparencyOverride = subTransparency;
      if (subTransparency.HasValue)
      {
        // ChangeMeshTransparency returns a copy, so the GH_Mesh objects in the caller's list end
        // up holding new meshes while the old Mesh instances are left as they were.
        foreach (var mesh in AssociatedGeometry.OfType<GH_Mesh>())
        {
          mesh.Value = ChangeMeshTransparency(mesh.Value, subTransparency.Value);
        }
      }
    }

    /// <summary>
    /// Takes the values as FromAnother does, with this class's defaults in place of an inherited
    /// item: with CapMinMax the range widens to include Value, and a given parent adopts the item.
    /// </summary>
    public DashboardItem(string name, string description, double minValue, double maxValue, double value,
      bool showChildren = true, Color? color = null, Color? textColor = null, int? priority = null,
      string units = "", int? digits = null, DashboardItem parent = null)
      : this()
    {
      Name = name;
      Description = description;
      Value = value;
      MinValue = minValue;
      MaxValue = maxValue;
      // CapMinMax is always true at this point, so the range always widens: min 0, max 10, value
      // 12 gives max 12; value -3 would give min -3.
      if (CapMinMax)
      {
        MinValue = Value < MinValue ? Value : MinValue;
        MaxValue = Value > MaxValue ? Value : MaxValue;
      }
      // A null colour leaves the default Color value, and the same goes for TextColor and Priority
      // below.
      Color = color ?? Color;
      TextColor = textColor ?? TextColor;
      Priority = priority ?? Priority;
      ShowChildren = showChildren;
      // An empty units string keeps the empty default.
      Units = string.IsNullOrEmpty(units) ? Units : units;
      Digits = digits ?? Digits;
      Parent = parent;
      // The parent adopts the item and its depth is one more than the parent's, so a child of a
      // depth-0 root gets depth 1.
      if (parent != null)
      {
        parent.Children.Add(this);
        NestedDepth = parent.NestedDepth + 1;
      }
    }

    private Dashboard ownerDashboard;

    [JsonIgnore]
    public Dashboard OwnerDashboard
    {
      // Returns the field directly, so items whose owner was never set report null even when an
      // ancestor has one.
      get
      {
          return this.GetOwner();
      }
      set
      {
        this.ownerDashboard = value;
      }
    }

    [JsonIgnore] public IGH_Component Component { get; set; }
    [JsonIgnore] public int NestedDepth { get; set; }
    [JsonIgnore] public double? MeshTransparencyOverride { get; set; }
    /// <summary>
    /// Number of decimals passed to StringHelper.GetFormattedValue for ValueFormatted and the bar
    /// text.
    /// </summary>
    public int Digits { get; set; } = 1;
    public string Units { get; set; } = string.Empty;
    public string PreUnits { get; set; } = string.Empty;

    /// <summary>
    /// A new GUID string per instance; it is written to JSON, so restored children keep the stored
    /// ID instead of the fresh one.
    /// </summary>
    public string ID { get; set; } = Guid.NewGuid().ToString();
    /// <summary>
    /// Objects selected by SelectRhinoGeometries; FromAnother shares this list with the inherited
    /// item when no guids are given.
    /// </summary>
    public List<Guid> RhinoGuids { get; set; } = new List<Guid>();
    [JsonIgnore]
    public bool ShowMouseOverLine { get; set; } = true;

    /// <summary>
    /// Drawn by DrawRhinoGeometries, baked by BakeRhinoGeometries, and used for the bounding box,
    /// pin marker and GH_Mesh cast; it is not stored by Write or in the JSON.
    /// </summary>
    [JsonIgnore]
    public List<IGH_GeometricGoo> AssociatedGeometry { get; set; } = new();

    [Obsolete("Add a Dashboard3dText item to AssociatedGeometry instead!")]
    public List<(Text3d textRectangle, Color color)> PreviewText3d { get; set; } = new();

    public override string ToString()
    {
      return "Brightfield DashboardItem: " + this.Name + ", " + this.ValueFormatted + " " + this.Units;
    }

    public virtual void DrawItem(ref Point2d anchor, Dashboard dashboard, DisplayPipeline dp, int indent = 0)
    {
      // The counter goes up on every call. When MaxItems is reached, or the next line would come
      // within 30 px of the active view's bottom (1000 px is assumed without a view), the item
      // starts a new column. Once the counter is past MaxItems, every later item starts its own
      // column.
      if (dashboard.drawnItemsOnTheScreenCounter++ >= dashboard.MaxItems ||
          anchor.Y + dashboard._lineHeight + dashboard._padding >=
          (RhinoDoc.ActiveDoc.Views.ActiveView?.ScreenRectangle.Height ?? 1000) - 30)
      {
        // Column wrap: X jumps one column width plus spacing and Y returns to the first row under
        // the dashboard top; _height does not grow on a wrap.
        anchor.X += dashboard._widthPerColumn + dashboard.ColumnSpacing;
        anchor.Y = dashboard.Y + dashboard._lineHeight + dashboard._padding;
        dashboard.columnCount++;
      }
      else
      {
        dashboard._height += dashboard._lineHeight + dashboard._padding;
        anchor.Y += dashboard._lineHeight + dashboard._padding;
      }

      // Highlighting only shows in the viewport the mouse callback reports as hovered.
      bool isActiveViewport = dp.Viewport.Name == dashboard.MouseCallback.HoverViewportName;
      bool isItemHighlighted = dashboard.SelectedItem == this;
      int darkeningFactor = 40;
      Color actualObjColor = Color.Black;

      if (isItemHighlighted & isActiveViewport)
      {
        // Very light colours, with every channel above 235, are darkened by 40; all others are
        // lightened by 40 and capped at 255. For example, (240,240,240) becomes (200,200,200) and
        // (100,50,0) becomes (140,90,40), both with alpha 230.
        if (Color.R > 255 - darkeningFactor + 20 && Color.G > 255 - darkeningFactor + 20 &&
            Color.B > 255 - darkeningFactor + 20)
        {
          actualObjColor = Color.FromArgb(230,
            Math.Max(0, Color.R - darkeningFactor),
            Math.Max(0, Color.G - darkeningFactor),
            Math.Max(0, Color.B - darkeningFactor));
        }
        else
        {
          actualObjColor = Color.FromArgb(230,
            Math.Min(255, Color.R + darkeningFactor),
            Math.Min(255, Color.G + darkeningFactor),
            Math.Min(255, Color.B + darkeningFactor));
        }
      }
      else
      {
        actualObjColor = Color;
      }

      // The order sets the layering: background and fill first, then text over them, then target
      // markers, pin mark and expand sign on top.
      DrawBar(anchor, dashboard, dp, indent, actualObjColor);
      DrawBarText(anchor, dashboard, dp, indent);
      DrawTargets(anchor, dashboard, dp, indent);
      DrawPinnedMark(in anchor, dashboard, dp, in indent);
      DrawExpandCross(anchor, dashboard, dp, indent, isActiveViewport, isItemHighlighted);

      if (ShowChildren)
      {
        // iterate through the children and draw them using the drawitem function
        foreach (DashboardItem child in this.Children)
        {
          // Children continue from the same anchor, since it is passed by reference, and are
          // indented one HorizontalOffset further.
          child?.DrawItem(ref anchor, dashboard, dp, indent + dashboard.HorizontalOffset);
        }

        if (Children.Count > 0)
        {
          // Extra gap after a non-empty expanded branch, in multiples of _padding.
          anchor.Y += dashboard._padding * dashboard.ExtraPaddingAfterNested;
        }
      }
      else
      {
        // Hidden children keep their last screen rectangles unless cleared, and those would still
        // catch mouse hits.
        Children.ForEach(c => c?.ResetHitRectangle());
      }
    }

    /// <summary>
    /// Builds the legend as model geometry through DrawItem3d, puts it on a legends layer, moves it
    /// to the chosen origin, then adds, selects and groups it inside one undo record.
    /// </summary>
    public void BakeLegend(Dashboard ownerDashboard = null, bool PromptForOrigin = false)
    {
      RhinoDoc doc = RhinoDoc.ActiveDoc;
      if (doc == null) return;
      uint undoId = doc.BeginUndoRecord("Baking Legend " + this.Name);
      RhinoDoc.ActiveDoc.Objects.UnselectAll();
      Point2d rootDashboardPoint = new Point2d(0, 0);
      List<(GeometryBase geo, ObjectAttributes attr)> tempGeos = new List<(GeometryBase geo, ObjectAttributes attr)>();
      var actualOwner = ownerDashboard ?? this.OwnerDashboard;
      // With no owner, a temporary dashboard with default properties supplies the layout sizes.
      if (actualOwner == null)
      {
        actualOwner = new Dashboard(null);
        actualOwner.ImportProperties(new DashboardProperties());
      }
      Point3d bakeOrigin = new Point3d(0,0, 0);
      // Prompt for a bake point
      if (PromptForOrigin)
      {
        var gp = new Rhino.Input.Custom.GetPoint();
        gp.SetCommandPrompt("set a pt...");
        gp.AcceptNothing(false);
        // On cancel the open undo record is closed before returning.
        if (gp.Get() != Rhino.Input.GetResult.Point)
        {
          doc.EndUndoRecord(undoId);
          return;
        }
        bakeOrigin = gp.Point();
      }
      List<Guid> bakedGuids = new List<Guid>();
      LayerHelper.GetOrCreateLayerByFullName("EP_Model_Outputs::Legends", out int layerIndex, Color.DarkGreen);
      // The owner's Scale is multiplied only for the bake, and UpdateScales recomputes the derived
      // sizes; the division after the loop reverses it, so the on-screen dashboard gets its scale
      // back.
      actualOwner.Scale *= 0.1.FromMeter();
      actualOwner.UpdateScales();
      DrawItem3d(ref rootDashboardPoint, actualOwner, tempGeos);
      // Layout starts at (0,0); each piece is moved by the origin vector, then put on the legends
      // layer and selected.
      foreach (var ( geo, attr) in tempGeos)
      {
        attr.LayerIndex = layerIndex;
        geo.Translate(new Vector3d(bakeOrigin.X, bakeOrigin.Y, bakeOrigin.Z)); 
        bakedGuids.Add(doc!.Objects.Add(geo, attr));
        RhinoDoc.ActiveDoc.Objects.Find(bakedGuids[bakedGuids.Count-1])?.Select(true);
      }
      // All baked objects go into one group named "JustBaked".
      RhinoDoc.ActiveDoc.Groups.Add("JustBaked", bakedGuids);
      actualOwner.Scale /= 0.1.FromMeter();
      actualOwner.UpdateScales();
      doc.EndUndoRecord(undoId);
    }
    
    /// <summary>
    /// The 3D counterpart of DrawItem: lines are stacked toward negative Y, with no column
    /// wrapping, item limit or hit-test bookkeeping beyond Rectangle.
    /// </summary>
    public virtual void DrawItem3d(ref Point2d anchor, Dashboard dashboard, List<(GeometryBase geometry, ObjectAttributes attr)> geometries, int indent = 0)
    {
      dashboard._height += dashboard._lineHeight + dashboard._padding;
      anchor.Y -= dashboard._lineHeight + dashboard._padding;
      
      DrawBar3d(anchor, dashboard, geometries, indent, this.Color);
      DrawBarText3d(anchor, dashboard, geometries, indent);

      if (this.ShowChildren)
      {
        // iterate through the children and draw them using the drawitem function
        foreach (DashboardItem child in this.Children)
        {
          // Child indent is HorizontalOffset scaled by 0.2.FromMeter() and truncated to int.
          child?.DrawItem3d(ref anchor, dashboard, geometries, indent + (int)(dashboard.HorizontalOffset*0.2.FromMeter()));
        }

        if (Children.Count > 0)
        {
          anchor.Y -= dashboard._padding * dashboard.ExtraPaddingAfterNested;
        }
      }
    }

    public virtual void DrawBar3d(Point2d anchor, Dashboard dashboard, List<(GeometryBase geometry, ObjectAttributes attr)> geometries, int indent, Color foregroundColor)
    {
      // Each level of indent shortens the bar by the same amount, so nested bars end at the same
      // right edge.
      var fullWidth = dashboard._widthPerColumn - Math.Abs(indent);
      DrawBackgroundRectangle3d(anchor, dashboard, geometries, indent, foregroundColor,fullWidth);

      // Share of the range that is filled, for example value 5 on 0..20 gives 0.25, or 50 units of
      // a 200-unit bar. Only values above 1 are clamped.
      var fillFraction = (this.Value - this.MinValue) / (this.MaxValue - this.MinValue);
      if (CapMinMax)
      {
        fillFraction = fillFraction > 1 ? 1 : fillFraction;
      }
      // An all-zero item would give 0/0 (NaN), so it is drawn as a full bar.
      if (this.Value == 0 && this.MaxValue == 0 && this.MinValue == 0)
        fillFraction = 1;

      int width = (int)(fullWidth * fillFraction);
      
      // The fill is inset by _frame on every side of the background; only a positive indent moves
      // it right.
      var rectangle = new Rectangle((int) anchor.X + (indent > 0 ? indent : 0) + dashboard._frame,
        (int) anchor.Y + dashboard._frame, width -
                                           dashboard._frame * 2, dashboard._lineHeight - dashboard._frame * 2);

      geometries.Add(SurfaceFromRectangle(rectangle, foregroundColor));

    }
    
    /// <summary>
    /// Screen-space version of DrawBar3d with the same fill-fraction rules; the result is drawn as
    /// a filled rectangle with no border.
    /// </summary>
    public virtual void DrawBar(Point2d anchor, Dashboard dashboard, DisplayPipeline dp, int indent,
      Color foregroundColor)
    {
      var fullWidth = dashboard._widthPerColumn - Math.Abs(indent);

      DrawBackgroundRectangle(anchor, dashboard, dp, indent, foregroundColor, fullWidth);

      var fillFraction = (this.Value - this.MinValue) / (this.MaxValue - this.MinValue);
      if (CapMinMax)
      {
        fillFraction = fillFraction > 1 ? 1 : fillFraction;
      }
      if (this.Value == 0 && this.MaxValue == 0 && this.MinValue == 0)
        fillFraction = 1;

      int width = (int) (fullWidth * fillFraction);

      var rectangle = new Rectangle((int) (anchor.X + (indent > 0 ? indent : 0) + dashboard._frame),
        (int) anchor.Y + dashboard._frame, width -
                                           dashboard._frame * 2, dashboard._lineHeight - dashboard._frame * 2);
      dp.Draw2dRectangle(rectangle, Color.Black, 0, foregroundColor);
    }

    /// <summary>
    /// Each target gets a thin vertical marker placed at its value within the item's range; the
    /// rectangle is stored on the target for GetHighlightedTarget.
    /// </summary>
    public virtual void DrawTargets(Point2d anchor, Dashboard dashboard, DisplayPipeline dp, int indent)
    {
      // Clamped at zero so deep indents do not produce a negative width.
      var fullWidth = Math.Max(0, dashboard._widthPerColumn - Math.Abs(indent));
      
      if (dashboard.ShowTargets)
      {
        foreach (var target in this.Targets)
        {
          // Draw separator for each target
          var targetFillFraction = (target.Value - this.MinValue) / (this.MaxValue - this.MinValue);
          int widthTarget = (int) (fullWidth * targetFillFraction);
          // The marker is 5*Scale wide and reaches half a padding above and below the line; its X
          // offset from the anchor is capped at the column width.
          target.Rectangle = new Rectangle(
            (int) (anchor.X + Math.Min(dashboard._widthPerColumn,
                     (indent > 0 ? indent : 0) + widthTarget)),
            (int) anchor.Y - dashboard._padding / 2, (int) (5 * dashboard.Scale),
            dashboard._lineHeight + dashboard._padding);
          // Green when the value has reached the target, red otherwise; the highlighted target is
          // drawn more opaque and brighter.
          var fillColor = this.Value >= target.Value
            ? dashboard.HighlightedTarget == target
              ? Color.FromArgb(250, 20, 150, 20)
              : Color.FromArgb(210, 10, 100, 10)
            : dashboard.HighlightedTarget == target
              ? Color.FromArgb(250, 220, 0, 0)
              : Color.FromArgb(210, 150, 0, 0);
          dp.Draw2dRectangle(target.Rectangle, Color.Black, 0, fillColor);
        }
      }
    }
    
    
    public virtual void DrawBackgroundRectangle3d(Point2d anchor, Dashboard dashboard, List<(GeometryBase geometry, ObjectAttributes attr)> geometries, int indent,
      Color foregroundColor, int fullWidth)
    {
      // Without an override, the background is the bar colour with each channel divided by 1.4 and
      // alpha scaled by BackgroundOpacity. For example, (A255,200,100,50) at opacity 0.5 gives
      // (127,142,71,35).
      var backgroundColor = dashboard.BackgroundColorOverride ??
                            Color.FromArgb((int) (foregroundColor.A * dashboard.BackgroundOpacity),
                              (int) (foregroundColor.R / 1.4), (int) (foregroundColor.G / 1.4),
                              (int) (foregroundColor.B / 1.4));  
      
      // Also sets the hit-test Rectangle, now in layout units rather than pixels.
      this.Rectangle = new Rectangle((int) (anchor.X + (indent > 0 ? indent : 0)), (int) anchor.Y,
        fullWidth, dashboard._lineHeight);
      
      var surface = SurfaceFromRectangle(Rectangle, backgroundColor);
      // Moved below the fill in Z and given a lower display order so the fill shows over it.
      surface.geometry.Translate(new Vector3d(0, 0, -0.1.FromMeter()));
      surface.attr.DisplayOrder = -1;
      geometries.Add(surface);
    }

    /// <summary>
    /// A plane surface on world XY spanning the rectangle's X and Y ranges, coloured by object
    /// colour.
    /// </summary>
    public (GeometryBase geometry, ObjectAttributes attr) SurfaceFromRectangle(Rectangle rectangle, Color fillColor)
    {
      return (new PlaneSurface(new Plane(new Point3d(0, 0, 0), Vector3d.ZAxis), new Interval(rectangle.X, rectangle.X + rectangle.Width), new Interval(rectangle.Y, rectangle.Y + rectangle.Height)),
        new ObjectAttributes() {ColorSource = ObjectColorSource.ColorFromObject, ObjectColor = fillColor});
    }
    
    public virtual void DrawBackgroundRectangle(Point2d anchor, Dashboard dashboard, DisplayPipeline dp, int indent,
      Color foregroundColor, int fullWidth)
    {
      var backgroundColor = dashboard.BackgroundColorOverride ??
                            Color.FromArgb((int) (foregroundColor.A * dashboard.BackgroundOpacity),
                              (int) (foregroundColor.R / 1.4), (int) (foregroundColor.G / 1.4),
                              (int) (foregroundColor.B / 1.4));

      // This rectangle is the main hit area that Contains uses for the bar.
      this.Rectangle = new Rectangle((int) (anchor.X + (indent > 0 ? indent : 0)), (int) anchor.Y,
        fullWidth, dashboard._lineHeight);
      dp.Draw2dRectangle(Rectangle, Color.Black, 0, backgroundColor);
    }

    /// <summary>
    /// Adds the name on the left and, when ShowValueInName is set, the value on the right, as black
    /// text entities lifted above the bars.
    /// </summary>
    public virtual void DrawBarText3d(Point2d anchor, Dashboard dashboard, List<(GeometryBase geometry, ObjectAttributes attr)> geometries, int indent)
    {
      // The parts are joined with spaces even when PreUnits or Units is empty, so the text can
      // carry leading or trailing spaces.
      var valueString = this.ShowValueInName
        ? this.PreUnits + " " + StringHelper.GetFormattedValue(this.Value, Digits) + " " + this.Units
        : string.Empty;

      // Both texts are vertically centred on the middle of the line.
      var yAnchorForText = anchor.Y + dashboard._lineHeight * 0.5;
      var namePlane = new Plane(
        new Point3d(anchor.X + 0.5.FromMeter() + (indent > 0 ? indent : 0) +
                    dashboard._frame, yAnchorForText, 0.1.FromMeter()), Vector3d.ZAxis);
      var textEntityLeft = new TextEntity()
      {
        RichText = Name,
        Plane = namePlane,
        TextHorizontalAlignment = TextHorizontalAlignment.Left,
        TextVerticalAlignment = TextVerticalAlignment.Middle,
        TextHeight = dashboard._fontSize * 0.7,
        DrawForward = false
      };
      
      
      // Right-aligned at the column's right edge inset by 0.5.FromMeter(); only an indent below -1
      // moves it, further right.
      var valuePlane = new Plane(
        new Point3d(anchor.X - 0.5.FromMeter() + dashboard._frame + dashboard._widthPerColumn - (indent < -1 ? indent : 0),
          yAnchorForText, 0.1.FromMeter()),
        Vector3d.ZAxis);
      
      var textEntityRight = new TextEntity
        {
          RichText = valueString,
          Plane = valuePlane,
          TextHorizontalAlignment = TextHorizontalAlignment.Right,
          TextVerticalAlignment = TextVerticalAlignment.Middle,
          TextHeight = dashboard._fontSize * 0.7,
          DrawForward = false
        };
      
      // One attribute object shared by both texts; display order 3 puts them over the bars.
      var objectAttrs = new ObjectAttributes
      {
        ColorSource = ObjectColorSource.ColorFromObject,
        PlotColorSource = ObjectPlotColorSource.PlotColorFromObject,
        ObjectColor = Color.Black,
        PlotColor = Color.Black,
        DisplayOrder = 3
      };
      geometries.Add((textEntityLeft, objectAttrs));
      geometries.Add((textEntityRight, objectAttrs));
    }

    /// <summary>
    /// Draws each text up to five times: four one-pixel diagonal shadow copies, then the real
    /// colour. The text is shrunk to fit the column when needed.
    /// </summary>
    public virtual void DrawBarText(Point2d anchor, Dashboard dashboard, DisplayPipeline dp, int indent)
    {
      // Shadow text
      var shadowColor = Color.FromArgb(100, Color.Black);
      Color[] textColors = {shadowColor, shadowColor, shadowColor, shadowColor, this.TextColor};
      int[] horizontalOffsets = {-1, 1, -1, 1, 0};
      int[] verticalOffsets = {1, -1, -1, 1, 0};
      // Start index into the draw passes: white text starts at 3, so only the down-right shadow
      // plus the text are drawn; dark text (R+G+B up to 315) starts at 4 with no shadow; other
      // colours get all four shadows. For example, (100,100,100) sums to 300, so no shadow.
      int firstRound =
        this.TextColor == Color.White ? 3 :
        this.TextColor.R + this.TextColor.G + this.TextColor.B <= 315 ? 4 :
        0;
      //Measuring text
      int nameWidth = dp.Measure2dText(Name, new Point2d(0, 0), false, 0, dashboard._fontSize, dashboard.FontBar).Width;

      double nameScale;
      if (ShowValueInName)
      {
        var valueString = ShowValueInName
          ? (this.PreUnits + " " + StringHelper.GetFormattedValue(this.Value, Digits) + " " + this.Units)
          : string.Empty;
        int valueWidth = dp.Measure2dText(valueString, new Point2d(0, 0), false, 0, dashboard._fontSize,
          dashboard.FontBar).Width;

        // Font scale so that name, value and 30 px of margin fit the column, never above 1. For
        // example, a column of 200, a name of 150 and a value of 70 give 200/250 = 0.8.
        nameScale = Math.Min(1,
          dashboard._widthPerColumn / (double) (valueWidth + nameWidth + 30));

        for (var i = firstRound; i < textColors.Length; i++)
        {
          // The value is right-aligned by subtracting its scaled width from the column's right
          // edge.
          dp.Draw2dText(valueString, textColors[i],
            anchor + new Point2d(horizontalOffsets[i]
                                 - 3 + dashboard._frame
                                 - valueWidth * nameScale + dashboard._widthPerColumn - (indent < -1 ? indent : 0),
                 (int) (dashboard._lineHeight * 0.5 - dashboard._fontSize * 0.5) + 2 + dashboard._textVerticalOffset + verticalOffsets[i]),
            false, (int) (dashboard._fontSize * nameScale), dashboard.FontBar);
        }
      }
      else
      {
        nameScale = Math.Min(1, dashboard._widthPerColumn / (double) (nameWidth + 30));
      }

      for (var i = firstRound; i < textColors.Length; i++)
      {
        // The name starts 3 px inside the bar's frame, after any positive indent.
        dp.Draw2dText(Name, textColors[i],
          anchor + new Point2d(horizontalOffsets[i] + 3 + (indent > 0 ? indent : 0) + dashboard._frame,
            (int) (dashboard._lineHeight * 0.5 - dashboard._fontSize * 0.5) + 2 + dashboard._textVerticalOffset + verticalOffsets[i]),
          false, (int) (dashboard._fontSize * nameScale), dashboard.FontBar);
      }
    }

    /// <summary>
    /// Draws a one-pixel-wide black leader from the dashboard's right edge at this line to the
    /// screen position of the centre of the item's geometry in the active view.
    /// </summary>
    public virtual void DrawLine(Point2d anchor, Dashboard dashboard, DisplayPipeline dp)
    {
      // A null list is not caught here, but UpdateBoundingBox returns false for it on the next
      // line.
      if (AssociatedGeometry != null && AssociatedGeometry.Count == 0) return;
      // Call UpdateBoundingBox to make sure Boundingbox is not null
      if (!UpdateBoundingBox()) return;
      var startScreen = new Point2d(anchor.X + dashboard.Width, anchor.Y + dashboard._padding / 2);
      var start = new Point((int) startScreen.X, (int) startScreen.Y);
      RhinoViewport viewport = RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport;
      var worldEnd = Boundingbox.Value.Center;
      Point2d clientEnd = viewport.WorldToClient(worldEnd);
      var end = new Point((int) clientEnd.X, (int) clientEnd.Y);
      dp.Draw2dLine(start, end, Color.Black, 1.5f);
    }

    public virtual void DrawExpandCross(Point2d anchor, Dashboard dashboard, DisplayPipeline dp, int indent, bool isActiveViewport,
      bool isItemHighlighted)
    {
      // The sign sits just left of the bar, scaled with the dashboard.
      var expanderLocation = new Point2d(anchor.X - 5 * dashboard.Scale + (indent > 0 ? indent : 0),
        anchor.Y + 8 * dashboard.Scale);
      var expanderSize = (int) (13 * dashboard.Scale);
      if (Children.Count > 0)
      {
        dp.Draw2dText(ShowChildren ? "-" : "+", Color.Black, expanderLocation, true, expanderSize);
        // A black copy goes first and the coloured one is drawn one pixel up and left, so the
        // black reads as a shadow; orange marks the highlighted item.
        dp.Draw2dText(ShowChildren ? "-" : "+",
          (isItemHighlighted & isActiveViewport)
            ? Color.Orange
            : Color.White, expanderLocation + new Point2d(-1, -1), true, expanderSize);
      }
    }

    protected virtual void DrawPinnedMark(in Point2d anchor, Dashboard dashboard, DisplayPipeline dp,
      in int indent)
    {
      if (!dashboard.ShowPinObjects) return;

      // Since && binds tighter than ||, this returns when the list is null, or when the item has
      // no geometry and no children.
      if (AssociatedGeometry == null || AssociatedGeometry.Count == 0 && this.Children.Count == 0) return;
      Color color;
      // Strong green when this item is pinned and has geometry, faint green when any descendant
      // with geometry is pinned, grey when only unpinned geometry exists; with none of these no
      // marker is drawn.
      if (PinnedPreview && AssociatedGeometry?.Count > 0)
      {
        color = Color.FromArgb(200, (PinnedMouseOver ? Color.Green : Color.DarkGreen));
      }
      else if (GetAll().Any(i => (i.AssociatedGeometry?.Count > 0 && i.PinnedPreview)))
      {
        color = Color.FromArgb(120, (PinnedMouseOver ? Color.Green : Color.DarkGreen));
      }
      else if (AssociatedGeometry?.Count > 0 || GetAll().Any(i => i.AssociatedGeometry?.Count > 0))
      {
        color = Color.FromArgb(120, (PinnedMouseOver ? Color.LightGray : Color.Gray));
      }
      else
      {
        return;
      }

      // Draw a little point marker in the corner of the DashboardItem
      var fullWidth = dashboard._widthPerColumn - Math.Abs(indent);
      // Vertically centred on the line: with _lineHeight 20 the 6 px marker starts 7 px below the
      // anchor.
      PinObjectRectangle = new Rectangle(
        (int) (anchor.X + (indent > 0 ? indent : 0)) + fullWidth + PIN_MARK_SPACER,
        (int) (anchor.Y + (dashboard._lineHeight - PIN_MARK_DIM) * 0.5),
        PIN_MARK_DIM, PIN_MARK_DIM);
      dp.Draw2dRectangle(PinObjectRectangle, Color.Black, 0, color);
    }

    /// <summary>
    /// Draws this item's geometry and, up to maxDepth levels down, its descendants'. Children are
    /// drawn before the item's own geometry.
    /// </summary>
    public virtual void DrawRhinoGeometries(DisplayPipeline dp, int currentDepth, int maxDepth)
    {
      var dispMaterial = new DisplayMaterial()
      {
        Diffuse = Color,
        Emission = Color.FromArgb(255, 150, 150, 150),
        IsTwoSided = false,
        Shine = 0.3,
        Transparency = MeshTransparencyOverride ?? 0.3,
      };
      
      // With maxDepth 1, children draw their own geometry and stop there, so grandchildren are
      // skipped; with maxDepth 0 only this item draws.
      if (currentDepth < maxDepth)
      {
        foreach (var child in this.Children)
        {
          child?.DrawRhinoGeometries(dp, currentDepth+1, maxDepth);
        }
      }
      
      if (AssociatedGeometry?.Count > 0)
      {
        foreach (var geo in this.AssociatedGeometry)
        {
          if (geo == null) continue;
          switch (geo)
          {
            case Dashboard3dText t:
              t.Draw(dp);
              break;
            case GH_Brep brep:
            {
              dp.DrawBrepShaded(brep.Value, dispMaterial);
              var nakedEdges = brep.Value.DuplicateNakedEdgeCurves(true, true);
              if (nakedEdges != null)
                foreach (var nakedEdge in nakedEdges)
                  dp.DrawCurve(nakedEdge, System.Drawing.Color.Black, 2);
              break;
            }
            case GH_Mesh mesh:
            {
              if (mesh.IsValid)
              {
                // Meshes without vertex colours are welded on a copy, so the stored mesh is not
                // altered, then shaded with the material and outlined along naked edges.
                if (mesh.Value.VertexColors.Count == 0)
                {
                  var weldedMesh = mesh.Value.DuplicateMesh();
                  weldedMesh.Weld(1);
                  dp.DrawMeshShaded(weldedMesh, dispMaterial);
                  var edges = weldedMesh.GetNakedEdges();
                  if (edges != null)
                    foreach (var nakedEdge in edges)
                      dp.DrawPolyline(nakedEdge, System.Drawing.Color.Black, 2);
                }
                else
                {
                  // Vertex-coloured meshes show their own colours, including any alpha baked in by
                  // ChangeMeshTransparency, instead of the material.
                  dp.DrawMeshFalseColors(mesh.Value);
                }
              }
              break;
            }
            case GH_Curve curve:
              dp.DrawCurve(curve.Value, Color, 2);
              break;
            case GH_Point point:
              dp.DrawPoint(point.Value);
              break;
            case GH_Line line:
              dp.DrawLine(line.Value, Color, 2);
              break;
            case GH_Surface surface:
              dp.DrawBrepShaded(surface.Value, dispMaterial);
              break;
            default:
            {
              // Any other goo is drawn only if it can cast to a document object.
              if (geo is IGH_Goo goo && goo.CastTo(out RhinoObject rhObj))
              {
                dp.DrawObject(rhObj);
              }
              break;
            }
          }
        }
      }
    }

    public virtual void DrawRhinoGeometries(DisplayPipeline dp)
    {
      // -1 is turned into int.MaxValue, so every nested level is drawn.
      this.DrawRhinoGeometries(dp, 0, this.PreviewNestedGeometriesDepth == -1 ? Int32.MaxValue : this.PreviewNestedGeometriesDepth);
    }
    
    /// <summary>
    /// Returns a copy with every vertex colour's alpha set to 255 - transparency*255, truncated;
    /// 0.3 gives alpha 178. Meshes without vertex colours come back as plain copies. Transparency
    /// must lie in 0..1, or Color.FromArgb throws.
    /// </summary>
    public static Mesh ChangeMeshTransparency(Mesh mesh, in double transparency)
    {
      var targetMesh = mesh.DuplicateMesh();
      if (targetMesh == null) return null;
      if (targetMesh.VertexColors != null)
        if (targetMesh.VertexColors.Count > 0)
          for (var j = 0; j < targetMesh.VertexColors.Count; j++)
            targetMesh.VertexColors[j] =
              Color.FromArgb((int) (255.0 - transparency * 255.0), targetMesh.VertexColors[j]);
      return targetMesh;
    }
    
    /// <summary>
    /// Adds every valid associated geometry to the document in one new group, selects it, and adds
    /// a text dot at the centre of everything baked, all inside one undo record.
    /// </summary>
    public virtual void BakeRhinoGeometries(ObjectAttributes attr = null)
    {
      RhinoDoc doc = RhinoDoc.ActiveDoc;
      if (doc == null) return;
      uint undoId = doc.BeginUndoRecord("Baking Dashboarditem " + this.Name);
      if (AssociatedGeometry.Count == 0)
      {
        doc.EndUndoRecord(undoId);
        return;
      }
      var group = RhinoDoc.ActiveDoc.Groups.Add();
      var bakedGeometries = new List<Guid>();
      BoundingBox? boundingBox = null;
      var layerIdx = RhinoDoc.ActiveDoc.Layers.CurrentLayerIndex;
      RhinoDoc.ActiveDoc.Objects.UnselectAll();
      // The default attributes place the objects on the current layer with layer colour, named
      // after the item.
      attr ??= new ObjectAttributes() {LayerIndex = layerIdx, ColorSource = ObjectColorSource.ColorFromLayer, Name = this.Name};
      var dotAttributes = new ObjectAttributes() {LayerIndex = layerIdx, ColorSource = ObjectColorSource.ColorFromObject, ObjectColor = Color.Black, Name = this.Name + " dot"};
      foreach (var geometry in AssociatedGeometry)
      {
        if (geometry == null || !geometry.IsValid) continue;
        Guid guid = new Guid();
        // 3D text is baked as a centred text entity on its own plane and height; all other
        // geometry goes through GH_Convert.
        if (geometry is Dashboard3dText t)
        {
          guid = RhinoDoc.ActiveDoc.Objects.Add(new TextEntity
          {
            PlainText = t.Text,
            Plane = t.Text3d.TextPlane,
            TextHeight = t.Text3d.Height,
            TextHorizontalAlignment = TextHorizontalAlignment.Center
          }, attr);
        }
        else
        {
          guid = RhinoDoc.ActiveDoc.Objects.Add(GH_Convert.ToGeometryBase(geometry), attr);
        }

        // Find confirms the object was really added before it is counted, grouped and added to the
        // box.
        var rhinoObject = RhinoDoc.ActiveDoc.Objects.Find(guid);
        if (rhinoObject != null)
        {
          rhinoObject?.Select(true);
          bakedGeometries.Add(guid);
          RhinoDoc.ActiveDoc.Groups.AddToGroup(group, guid);
          if (boundingBox != null)
          {
            var combine = (BoundingBox) boundingBox;
            combine.Union(rhinoObject.Geometry.GetBoundingBox(false));
            boundingBox = combine;
          }
          else
            boundingBox = rhinoObject.Geometry.GetBoundingBox(false);
        }
      }
      
      // Nothing was baked: the undo record is closed and no text dot is added.
      if (boundingBox == null)
      {
        doc.EndUndoRecord(undoId);
        return;
      }
      // The dot carries the name and the description and sits at the centre of the union box.
      var boundingBoxCenter = boundingBox.Value.Center;
      var textDot = new TextDot(Name, boundingBoxCenter)
      {
        Point = boundingBox.Value.Center,
        SecondaryText = Description,
        FontHeight = 12
      };
      var id = RhinoDoc.ActiveDoc.Objects.AddTextDot(textDot, dotAttributes);
      RhinoDoc.ActiveDoc.Objects.Find(id)?.Select(true);
      RhinoDoc.ActiveDoc.Groups.AddToGroup(group, id);
      // The group is renamed after the item so it can be found by name.
      RhinoDoc.ActiveDoc.Groups.ChangeGroupName(group, Name);
      doc.EndUndoRecord(undoId);
    }

    public virtual void SelectGrasshopperComponent()
    {
      if (Component != null)
        GH_Canvas_Helper.ZoomToComponents(new[] {Component});
    }

    public virtual void ZoomToRhinoGeometries()
    {
      if (UpdateBoundingBox())
      {
        RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.ZoomBoundingBox(Boundingbox.Value);
        RhinoDoc.ActiveDoc.Views.ActiveView.Redraw();
      }
    }

    /// <summary>
    /// Clears the whole document selection, then selects each stored object that still exists;
    /// missing ones are skipped.
    /// </summary>
    public virtual void SelectRhinoGeometries()
    {
      if (RhinoGuids != null)
      {
        RhinoDoc.ActiveDoc.Objects.UnselectAll();
        foreach (var guid in RhinoGuids)
        {
          RhinoDoc.ActiveDoc.Objects.Find(guid)?.Select(true);
        }
      }
    }

    /// <summary>
    /// Clears the hit areas of this item and all its descendants, so none of them matches until
    /// drawn again.
    /// </summary>
    public virtual void ResetHitRectangle()
    {
      Rectangle = DefaultRectangle;
      PinObjectRectangle = DefaultRectangle;
      Children?.ForEach(c =>
      {
        c.ResetHitRectangle();
      });
    }


   

    #region properties

    public Dashboard GetOwner()
    {
      return ownerDashboard;
    }

    /// <summary>
    /// Returns the first target, in list order, whose rectangle from the last DrawTargets holds the
    /// point.
    /// </summary>
    public virtual DashboardTarget GetHighlightedTarget(in int mouseX, in int mouseY)
    {
      foreach (var target in Targets)
      {
        if (target.Contains(in mouseX, in mouseY))
        {
          return target;
        }
      }

      return null;
    }
    
    /// <summary>
    /// A hit on either the bar or the pin marker counts; both out values get the same item or null.
    /// </summary>
    public virtual bool Contains(in int mouseX, in int mouseY, out DashboardItem hoveredItem, out DashboardItem selectedItem)
    {
      var isHovering = this.Rectangle.Contains(mouseX, mouseY) || this.PinObjectRectangle.Contains(mouseX, mouseY);
      selectedItem = hoveredItem = isHovering ? this : null;
      return isHovering;
    }

    public virtual bool ContainsPin(in int mouseX, in int mouseY)
    {
      return this.PinObjectRectangle.Contains(mouseX, mouseY);
    }

    /// <summary>
    /// Returns true whenever the list has any entries; if every entry is null, the box is
    /// BoundingBox.Empty.
    /// </summary>
    public virtual bool UpdateBoundingBox()
    {
      Boundingbox = null;
      
      if (AssociatedGeometry != null && AssociatedGeometry.Count > 0)
      {
        if (!Boundingbox.HasValue)
          Boundingbox = AssociatedGeometry.FirstOrDefault(b => b != null)?.Boundingbox ?? BoundingBox.Empty;
        // Skip(1) runs after the null filter, so it skips exactly the non-null item that seeded
        // the box.
        foreach (var geo in AssociatedGeometry.Where(b => b != null).Skip(1))
        {
          Boundingbox = BoundingBox.Union(Boundingbox.Value, geo.Boundingbox);
        }
        return true;
      }
      return false;
    }
    #endregion

    #region tree navigation

    /// <summary>
    /// Depth-first walk in pre-order that leaves out this item itself. For a tree A with children B
    /// (holding C) and D, A.GetAll() yields B, C, D, and GetAll(false) yields only the leaves C and
    /// D.
    /// </summary>
    public IEnumerable<DashboardItem> GetAll(bool allowParents = true)
    {
      return this.GetAllNested(this, allowParents);
    }
    
    /// <summary>
    /// Lazy iterator: each enumeration walks the tree again, so callers that enumerate twice pay
    /// twice.
    /// </summary>
    protected IEnumerable<DashboardItem> GetAllNested(DashboardItem item, bool allowParents)
    {
      if (item.Children != null)
        foreach (var childItem in item.Children)
        {
          if (childItem != null)
          {
            if (allowParents || childItem.Children.Count == 0)
              yield return childItem;
            if (childItem.Children.Count > 0)
            {
              foreach (var subChildItem in this.GetAllNested(childItem, allowParents))
                yield return subChildItem;
            }
          }
        }
    }

    /// <summary>
    /// The sibling list includes this item, so it collapses too.
    /// </summary>
    public void CollapseSiblings()
    {
      var siblings = GetSiblings(true);
      foreach (var item in siblings)
      {
        item.ShowChildren = false;
      }
    }

    public void ExpandSiblings()
    {
      var siblings = GetSiblings(true);
      foreach (var item in siblings)
      {
        item.ShowChildren = true;
      }
    }

    /// <summary>
    /// Uses the parent's children, or the owner's top-level items for a depth-0 item; a lone
    /// top-level item gets an empty list. With includeThis the live list itself is returned, so
    /// changing it changes the tree.
    /// </summary>
    public List<DashboardItem> GetSiblings(bool includeThis = false)
    {
      if (Parent != null && Parent.Children.Count > 0)
      {
        return includeThis ? Parent.Children : Parent.Children.Where(c => c != this).ToList();
      }
      if (this.NestedDepth == 0 && this.OwnerDashboard != null && this.OwnerDashboard.Items.Count > 1)
      {
        return includeThis ? ownerDashboard.Items : ownerDashboard.Items.Where(c => c != this).ToList();
      }

      return new List<DashboardItem>();
    }

    /// <summary>
    /// Affects only direct children; this item's own ShowChildren stays as it is.
    /// </summary>
    public void CollapseChildren()
    {
      Children?.ForEach(c => c.ShowChildren = false);
    }

    public void ExpandChildren()
    {
      Children?.ForEach(c => c.ShowChildren = true);
    }

    /// <summary>
    /// Unlike CollapseAllNested, this item is changed as well as all its descendants.
    /// </summary>
    public void ExpandAllNested()
    {
      this.ShowChildren = true;
      var children = GetAll();
      foreach (var item in children)
      {
        item.ShowChildren = true;
      }
    }

    public void CollapseAllNested()
    {
      var items = GetAll();
      foreach (var item in items)
      {
        item.ShowChildren = false;
      }
    }

    /// <summary>
    /// Expands this item but pins only its descendants, not itself.
    /// </summary>
    public void PinAllNested()
    {
      this.ShowChildren = true;
      var items = GetAll();
      foreach (var item in items)
      {
        item.PinnedPreview = true;
      }
    }

    public void UnpinAllNested()
    {
      var items = GetAll();
      foreach (var item in items)
      {
        item.PinnedPreview = false;
      }
    }
    
    /// <summary>
    /// Looks only at descendants; this item's own pin is ignored.
    /// </summary>
    public bool HasNestedPins()
    {
      var items = GetAll();
      return items.Any(i => i.PinnedPreview);
    }

    public void ExpandChildrenOfSiblings()
    {
      GetSiblings(true).ForEach(c => c.ExpandChildren());
    }

    #endregion
    
    #region methods

    /// <summary>
    /// Copies an item, taking each given argument in place of the inherited value; empty strings
    /// and nulls fall back to the inherited item. Geometry, RhinoGuids and Targets lists are
    /// shared, not copied, and Children are not copied.
    /// </summary>
    public static DashboardItem FromAnother(DashboardItem inheritedItem, string name = "", string description = "", double? minValue = null,
      double? maxValue = null, double? value = null, bool? showChildren = null,
      Color? color = null, Color? textColor = null, int? priority = null, DashboardItem parent = null, 
      List<IGH_GeometricGoo> geometries = null,
      List<Guid> guids = null, 
      bool capMinMax = true,
      double? meshTransparencyOverride = null,
      bool? showMouseOverLine = null,
      bool? showValueInName = null,
      int? digits = null,
      string preUnits = "",
      string units = "")
    {
      var newItem = new DashboardItem()
      {
        Name = string.IsNullOrEmpty(name) ? inheritedItem.Name : name,
        Description = string.IsNullOrEmpty(description) ? inheritedItem.Description : description
      };
      newItem.Value = value ?? inheritedItem.Value;
      newItem.MinValue = minValue ?? inheritedItem.MinValue;
      newItem.MaxValue = maxValue ?? inheritedItem.MaxValue;
      // capMinMax only controls this widening; the new item's CapMinMax property keeps its default
      // of true.
      if (capMinMax)
      {
        newItem.MinValue = newItem.Value < newItem.MinValue ? newItem.Value : newItem.MinValue;
        newItem.MaxValue = newItem.Value > newItem.MaxValue ? newItem.Value : newItem.MaxValue;
      }
      newItem.Color = color ?? inheritedItem.Color;
      newItem.TextColor = textColor ?? inheritedItem.TextColor;
      newItem.Priority = priority ?? inheritedItem.Priority;
      newItem.ShowChildren = showChildren ?? inheritedItem.ShowChildren;
      // Parent falls back to the inherited parent, but only an explicit parent adopts the new item
      // and sets its NestedDepth.
      newItem.Parent = parent ?? inheritedItem.Parent;
      
      // Without geometries, the inherited list object itself is assigned, so the mesh rewrite
      // below also reaches the inherited item's goo objects.
      newItem.AssociatedGeometry = geometries ?? inheritedItem.AssociatedGeometry;
      newItem.ShowValueInName = showValueInName ?? inheritedItem.ShowValueInName;
      newItem.ShowMouseOverLine = showMouseOverLine ?? inheritedItem.ShowMouseOverLine;
      newItem.Digits = digits ?? inheritedItem.Digits;
      newItem.Units = string.IsNullOrEmpty(units) ? inheritedItem.Units : units;
      newItem.PreUnits = string.IsNullOrEmpty(preUnits) ? inheritedItem.PreUnits : preUnits;
      newItem.PinnedPreview = inheritedItem.PinnedPreview;
      newItem.RhinoGuids = guids ?? inheritedItem.RhinoGuids;
      if (meshTransparencyOverride.HasValue)
      {
        newItem.MeshTransparencyOverride = meshTransparencyOverride;
        foreach (var mesh in newItem.AssociatedGeometry.OfType<GH_Mesh>())
        {
          mesh.Value = ChangeMeshTransparency(mesh.Value, meshTransparencyOverride.Value);
        }
      }
      else
      {
        newItem.MeshTransparencyOverride = inheritedItem.MeshTransparencyOverride;
      }

      if (parent != null)
      {
        parent.Children.Add(newItem);
        newItem.NestedDepth = parent.NestedDepth + 1;
      }
      if (inheritedItem.Targets.Count > 0)
      {
        // The Targets setter points each shared target's Parent at the new item.
        newItem.Targets = inheritedItem.Targets;
      }

      return newItem;
    }

    /// <summary>
    /// Replaces the whole geometry list and returns this item so calls can be chained.
    /// </summary>
    public DashboardItem WithGeometry(List<IGH_GeometricGoo> inputGeometries)
    {
      this.AssociatedGeometry = inputGeometries;
      return this;
    }

    public DashboardItem WithGeometry(GeometryBase inputGeometry)
    {
      this.AssociatedGeometry = new List<IGH_GeometricGoo>() { GH_Convert.ToGeometricGoo(inputGeometry) };
      return this;
    }
    public DashboardItem WithGeometry(IGH_GeometricGoo inputGeometry)
    {
      this.AssociatedGeometry = new List<IGH_GeometricGoo>() { inputGeometry };
      return this;
    }
    
    /// <summary>
    /// FromAnother, followed by a deep copy of the geometry and a recursive duplicate of the
    /// children, each relinked to the new item. The copy is not added to any parent's Children.
    /// </summary>
    IGH_Goo IGH_Goo.Duplicate()
    {
      var newItem = DashboardItem.FromAnother(this);
      newItem.AssociatedGeometry = this.AssociatedGeometry.Select(
        o => o?.DuplicateGeometry()).ToList();
      newItem.Children = this.Children.Select(o => (DashboardItem)((IGH_Goo)o).Duplicate()).ToList();
      newItem.Children.ForEach(c => c.Parent = newItem);
      return newItem;
    }
    string IGH_Goo.ToString()
    {
      return "Brightfield DashboardItem: " + this.Name;
    }

    /// <summary>
    /// Every item counts as valid to Grasshopper.
    /// </summary>
    bool IGH_Goo.IsValid => true;
    string IGH_Goo.IsValidWhyNot => "";
    string IGH_Goo.TypeName => "Brightfield Dashboard Item";
    string IGH_Goo.TypeDescription => "Dashboard Item, part of Brightfield Dashboards";
    IGH_GooProxy IGH_Goo.EmitProxy()
    {
      return null;
    }

    /// <summary>
    /// Nothing can be cast into this type.
    /// </summary>
    bool IGH_Goo.CastFrom(object source)
    {
      return false;
    }

    /// <summary>
    /// The only supported cast is to GH_Mesh: all meshes and breps, the breps meshed with fast
    /// render settings, joined into one mesh. It fails when there are neither.
    /// </summary>
    bool IGH_Goo.CastTo<T>(out T target)
    {
      if (typeof(T) == typeof(GH_Mesh)) 
      {
        if ((this.AssociatedGeometry.OfType<GH_Mesh>().Count() + this.AssociatedGeometry.OfType<GH_Brep>().Count()) > 0)
        {
          var combinedMesh = new Mesh();
          foreach (var geo in this.AssociatedGeometry.OfType<GH_Mesh>())
          {
            combinedMesh.Append(geo.Value);
          }
          foreach (var geo in this.AssociatedGeometry.OfType<GH_Brep>())
          {
            combinedMesh.Append(Mesh.CreateFromBrep(geo.Value, MeshingParameters.FastRenderMesh));
          }

          target = (T) (object)(new GH_Mesh(combinedMesh));
          return true;
        }
        target = default;
        return false;
      }

      target = default;
      return false;
    }

    object IGH_Goo.ScriptVariable()
    {
      return this;
    }

    bool GH_ISerializable.Write(GH_IWriter writer)
    {
      writer.SetString("name", Name);
      writer.SetString("description", Description);
      writer.SetDrawingColor("color", Color);
      // Only the name, description, colour and the children as JSON are stored. Properties marked
      // JsonIgnore, such as geometry and text colour, are not restored; Read links the children
      // back to their parents.
      writer.SetByteArray("children", JsonSerializer.SerializeToUtf8Bytes(Children));
      return true;
    }

    bool GH_ISerializable.Read(GH_IReader reader)
    {
      string name = String.Empty;
      reader.TryGetString("name", ref name);
      Name = name;
      string description = String.Empty;
      reader.TryGetString("description", ref description);
      Description = description;
      Color color = Color.Black;
      reader.TryGetDrawingColor("color", ref color);
      Color = color;
      // Missing or unreadable children leave Children as it was, and Read still returns true.
      if (reader.ItemExists("children"))
      {
        try
        {
          // Each child is built with the parameterless constructor, so properties left out of the
          // JSON take their defaults.
          Children = JsonSerializer.Deserialize<List<DashboardItem>>(reader.GetByteArray("children"));
          // Parent is not in the JSON, so each nested item is linked back to its parent, one level
          // deeper.
          foreach (var parent in new[] { this }.Concat(GetAll()))
            foreach (var child in parent.Children.Where(c => c != null))
            {
              child.Parent = parent;
              child.NestedDepth = parent.NestedDepth + 1;
            }
        }
        catch (JsonException)
        {
          // Children stored in an unsupported format are skipped
        }
      }
      return true;
    }

    #endregion

    /// <summary>
    /// Writes a colour as System.Text.Json does by default (an object with R, G, B, A, ...) and
    /// reads it back from A, R, G and B, which the default cannot, since Color has no setters.
    /// </summary>
    private class ColorJsonConverter : JsonConverter<Color>
    {
      /// <summary>
      /// Throws if A, R, G or B is missing or out of the 0..255 range.
      /// </summary>
      public override Color Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
      {
        using (var document = JsonDocument.ParseValue(ref reader))
        {
          var c = document.RootElement;
          return Color.FromArgb(c.GetProperty("A").GetInt32(), c.GetProperty("R").GetInt32(), c.GetProperty("G").GetInt32(), c.GetProperty("B").GetInt32());
        }
      }

      public override void Write(Utf8JsonWriter writer, Color value, JsonSerializerOptions options)
      {
        // The attribute sits on the property and not in the options, so this call uses the default
        // Color serialization and does not re-enter this converter.
        JsonSerializer.Serialize(writer, value, options);
      }
    }
  }
}
