using System;
using System.Drawing;
using Grasshopper.Kernel.Types;
using Zalbedex.Extensions;
using Rhino.Display;
using Rhino.Geometry;

namespace Zalbedex.Dashboards
{
  /// <summary>
  /// 3D text that travels on a dashboard item's geometry input. It previews through Draw and bakes
  /// as a horizontally centred text entity (DashboardItem.BakeRhinoGeometries).
  /// </summary>
  public class Dashboard3dText : GH_GeometricGoo<Text3d>
  {
    /// <summary>
    /// Height used when the size input is unconnected (-1) or not positive: 1 m in model units.
    /// </summary>
    private const double DefaultHeightInMeters = 1.0;

    private readonly Color color;

    public string Text => Text3d.Text;
    public Text3d Text3d => Value;

    public Dashboard3dText(string text, Plane plane, Color color, double size)
      : base(new Text3d(text, plane, size > 0 ? size : DefaultHeightInMeters.FromMeter()))
    {
      this.color = color;
    }

    public void Draw(DisplayPipeline dp)
    {
      dp.Draw3dText(Text3d, color);
    }

    /// <summary>
    /// The text is not measured: its width is taken as 0.6 × height per character, centred on the
    /// plane origin as baked, and it rises one height above the origin.
    /// </summary>
    public override BoundingBox Boundingbox
    {
      get
      {
        var plane = Text3d.TextPlane;
        var halfWidth = 0.3 * Text3d.Height * (Text?.Length ?? 0);
        var box = BoundingBox.Empty;
        foreach (var corner in new[]
                 {
                   plane.PointAt(-halfWidth, 0), plane.PointAt(halfWidth, 0),
                   plane.PointAt(-halfWidth, Text3d.Height), plane.PointAt(halfWidth, Text3d.Height)
                 })
        {
          box.Union(new BoundingBox(corner, corner));
        }
        return box;
      }
    }

    public override IGH_GeometricGoo DuplicateGeometry()
    {
      return new Dashboard3dText(Text, Text3d.TextPlane, color, Text3d.Height) { ReferenceID = ReferenceID };
    }

    public override BoundingBox GetBoundingBox(Transform xform)
    {
      return Transform(xform).Boundingbox;
    }

    /// <summary>
    /// A copy whose text plane is moved by the transformation; the height stays as it is.
    /// </summary>
    public override IGH_GeometricGoo Transform(Transform xform)
    {
      var plane = Text3d.TextPlane;
      plane.Transform(xform);
      return new Dashboard3dText(Text, plane, color, Text3d.Height) { ReferenceID = ReferenceID };
    }

    /// <summary>
    /// Text is not bent by a space morph: the copy is unchanged.
    /// </summary>
    public override IGH_GeometricGoo Morph(SpaceMorph xmorph)
    {
      return DuplicateGeometry();
    }

    public override bool IsValid => !string.IsNullOrEmpty(Text);
    public override string IsValidWhyNot => IsValid ? "" : "The text is empty";
    public override string TypeName => "Dashboard 3d Text";
    public override string TypeDescription => "3d text previewed with a dashboard item";

    public override IGH_Goo Duplicate()
    {
      return DuplicateGeometry();
    }

    public override string ToString()
    {
      return "Dashboard 3d Text: " + Text;
    }
  }
}
