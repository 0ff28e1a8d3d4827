using System;
using System.Drawing;
using GH_IO.Serialization;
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
  public class Dashboard3dText : IGH_GeometricGoo
  {
    /// <summary>
    /// Height used when the size input is unconnected (-1) or not positive: 1 m in model units.
    /// </summary>
    private const double DefaultHeightInMeters = 1.0;

    private readonly Color color;

    public string Text => Text3d.Text;
    public Text3d Text3d { get; }
    public Guid ReferenceID { get; set; }

    public Dashboard3dText(string text, Plane plane, Color color, double size)
    {
      this.color = color;
      Text3d = new Text3d(text, plane, size > 0 ? size : DefaultHeightInMeters.FromMeter());
    }

    public void Draw(DisplayPipeline dp)
    {
      dp.Draw3dText(Text3d, color);
    }

    /// <summary>
    /// The text is not measured: its width is taken as 0.6 × height per character, centred on the
    /// plane origin as baked, and it rises one height above the origin.
    /// </summary>
    public BoundingBox Boundingbox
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

    public IGH_GeometricGoo DuplicateGeometry()
    {
      return new Dashboard3dText(Text, Text3d.TextPlane, color, Text3d.Height) { ReferenceID = ReferenceID };
    }

    public bool IsValid => !string.IsNullOrEmpty(Text);
    public string IsValidWhyNot => IsValid ? "" : "The text is empty";
    public string TypeName => "Dashboard 3d Text";
    public string TypeDescription => "3d text previewed with a dashboard item";

    public IGH_Goo Duplicate()
    {
      return DuplicateGeometry();
    }

    public IGH_GooProxy EmitProxy()
    {
      return null;
    }

    public bool CastFrom(object source)
    {
      return false;
    }

    public bool CastTo<Q>(out Q target)
    {
      target = default;
      return false;
    }

    public object ScriptVariable()
    {
      return this;
    }

    public override string ToString()
    {
      return "Dashboard 3d Text: " + Text;
    }

    // Nothing is stored: the component that makes the text builds it again on every solve.
    public bool Write(GH_IWriter writer)
    {
      return true;
    }

    public bool Read(GH_IReader reader)
    {
      return true;
    }
  }
}
