// Stand-in of the host (Grasshopper), not the host: goo around geometry, with bounding box and referenced object id.
using System;
using GH_IO.Serialization;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    /// <summary>
    /// Implements the interface directly and takes no preview or bake interfaces, while
    /// Grasshopper's GH_Mesh derives from GH_GeometricGoo&lt;Mesh&gt;, so here it is no
    /// GH_Goo&lt;Mesh&gt; and cannot be drawn or baked.
    /// </summary>
    public class GH_Mesh : IGH_GeometricGoo
    {
        public GH_Mesh() { }

        public GH_Mesh(Mesh value)
        {
            Value = value;
        }

        public Mesh Value { get; set; }
        public Guid ReferenceID { get; set; }
        public BoundingBox Boundingbox => Value?.GetBoundingBox(true) ?? BoundingBox.Empty;
        public bool IsValid => Value != null && Value.IsValid;
        public string IsValidWhyNot => IsValid ? "" : "No valid mesh";
        public string TypeName => "Mesh";
        public string TypeDescription => "A polygon mesh";
        public IGH_Goo Duplicate() => DuplicateGeometry();
        public IGH_GeometricGoo DuplicateGeometry() => new GH_Mesh((Mesh)Value?.Duplicate()) { ReferenceID = ReferenceID };
        /// <summary>
        /// Gives no proxy, while Grasshopper's geometry goo emit one.
        /// </summary>
        public IGH_GooProxy EmitProxy() => null;
        public bool CastTo<Q>(out Q target) => GooCast.TryCast(Value, out target);
        public object ScriptVariable() => Value;
        public override string ToString() => IsValid ? "Mesh" : "Invalid mesh";
        /// <summary>Geometry is not written; internalised geometry is not part of this stand-in.</summary>
        public bool Write(GH_IWriter writer) => true;
        public bool Read(GH_IReader reader) => true;

        public bool CastFrom(object source)
        {
            if (!GooCast.TryValue(source, typeof(Mesh), out object value))
                return false;
            Value = (Mesh)value;
            return true;
        }
    }

    /// <summary>
    /// Not derived from GH_GeometricGoo&lt;Brep&gt;, unlike Grasshopper's GH_Brep.
    /// </summary>
    public class GH_Brep : IGH_GeometricGoo
    {
        public GH_Brep() { }

        public GH_Brep(Brep value)
        {
            Value = value;
        }

        public Brep Value { get; set; }
        public Guid ReferenceID { get; set; }
        public BoundingBox Boundingbox => Value?.GetBoundingBox(true) ?? BoundingBox.Empty;
        public bool IsValid => Value != null && Value.IsValid;
        public string IsValidWhyNot => IsValid ? "" : "No valid brep";
        public string TypeName => "Brep";
        public string TypeDescription => "A boundary representation: faces on surfaces";
        public IGH_Goo Duplicate() => DuplicateGeometry();
        public IGH_GeometricGoo DuplicateGeometry() => new GH_Brep((Brep)Value?.Duplicate()) { ReferenceID = ReferenceID };
        public IGH_GooProxy EmitProxy() => null;
        public bool CastTo<Q>(out Q target) => GooCast.TryCast(Value, out target);
        public object ScriptVariable() => Value;
        public override string ToString() => IsValid ? "Brep" : "Invalid brep";
        /// <summary>Geometry is not written; internalised geometry is not part of this stand-in.</summary>
        public bool Write(GH_IWriter writer) => true;
        public bool Read(GH_IReader reader) => true;

        public bool CastFrom(object source)
        {
            if (!GooCast.TryValue(source, typeof(Brep), out object value))
                return false;
            Value = (Brep)value;
            return true;
        }
    }

    /// <summary>
    /// Not derived from GH_GeometricGoo&lt;Curve&gt;, unlike Grasshopper's GH_Curve.
    /// </summary>
    public class GH_Curve : IGH_GeometricGoo
    {
        public GH_Curve() { }

        public GH_Curve(Curve value)
        {
            Value = value;
        }

        public Curve Value { get; set; }
        public Guid ReferenceID { get; set; }
        public BoundingBox Boundingbox => Value?.GetBoundingBox(true) ?? BoundingBox.Empty;
        public bool IsValid => Value != null && Value.IsValid;
        public string IsValidWhyNot => IsValid ? "" : "No valid curve";
        public string TypeName => "Curve";
        public string TypeDescription => "A curve";
        public IGH_Goo Duplicate() => DuplicateGeometry();
        public IGH_GeometricGoo DuplicateGeometry() => new GH_Curve((Curve)Value?.Duplicate()) { ReferenceID = ReferenceID };
        public IGH_GooProxy EmitProxy() => null;
        public bool CastTo<Q>(out Q target) => GooCast.TryCast(Value, out target);
        public object ScriptVariable() => Value;
        public override string ToString() => IsValid ? "Curve" : "Invalid curve";
        /// <summary>Geometry is not written; internalised geometry is not part of this stand-in.</summary>
        public bool Write(GH_IWriter writer) => true;
        public bool Read(GH_IReader reader) => true;

        public bool CastFrom(object source)
        {
            if (!GooCast.TryValue(source, typeof(Curve), out object value))
                return false;
            Value = (Curve)value;
            return true;
        }
    }

    /// <summary>
    /// Not derived from GH_GeometricGoo&lt;Brep&gt;, unlike Grasshopper's GH_Surface.
    /// </summary>
    public class GH_Surface : IGH_GeometricGoo
    {
        public GH_Surface() { }

        public GH_Surface(Brep value)
        {
            Value = value;
        }

        public Brep Value { get; set; }
        public Guid ReferenceID { get; set; }
        public BoundingBox Boundingbox => Value?.GetBoundingBox(true) ?? BoundingBox.Empty;
        public bool IsValid => Value != null && Value.IsValid;
        public string IsValidWhyNot => IsValid ? "" : "No valid surface";
        public string TypeName => "Surface";
        public string TypeDescription => "A single-face brep";
        public IGH_Goo Duplicate() => DuplicateGeometry();
        public IGH_GeometricGoo DuplicateGeometry() => new GH_Surface((Brep)Value?.Duplicate()) { ReferenceID = ReferenceID };
        public IGH_GooProxy EmitProxy() => null;
        public bool CastTo<Q>(out Q target) => GooCast.TryCast(Value, out target);
        public object ScriptVariable() => Value;
        public override string ToString() => IsValid ? "Surface" : "Invalid surface";
        /// <summary>Geometry is not written; internalised geometry is not part of this stand-in.</summary>
        public bool Write(GH_IWriter writer) => true;
        public bool Read(GH_IReader reader) => true;

        /// <summary>Takes a brep, or a surface as a one-face brep.</summary>
        public bool CastFrom(object source)
        {
            if (GooCast.TryValue(source, typeof(Surface), out object surface))
                source = Brep.CreateFromSurface((Surface)surface);
            if (!GooCast.TryValue(source, typeof(Brep), out object value))
                return false;
            Value = (Brep)value;
            return true;
        }
    }

    /// <summary>
    /// Not derived from GH_GeometricGoo&lt;Point3d&gt;, unlike Grasshopper's GH_Point.
    /// </summary>
    public class GH_Point : IGH_GeometricGoo
    {
        public GH_Point() { }

        public GH_Point(Point3d value)
        {
            Value = value;
        }

        public Point3d Value { get; set; }
        public Guid ReferenceID { get; set; }
        public BoundingBox Boundingbox => new BoundingBox(Value, Value);
        /// <summary>
        /// Always true here, even for Point3d.Unset, while Grasshopper's GH_Point reports the
        /// point's own validity.
        /// </summary>
        public bool IsValid => true;
        public string IsValidWhyNot => IsValid ? "" : "No valid point";
        public string TypeName => "Point";
        public string TypeDescription => "A point in space";
        public IGH_Goo Duplicate() => DuplicateGeometry();
        public IGH_GeometricGoo DuplicateGeometry() => new GH_Point(Value) { ReferenceID = ReferenceID };
        public IGH_GooProxy EmitProxy() => null;
        public bool CastTo<Q>(out Q target) => GooCast.TryCast(Value, out target);
        public object ScriptVariable() => Value;
        public override string ToString() => IsValid ? "Point" : "Invalid point";
        /// <summary>Geometry is not written; internalised geometry is not part of this stand-in.</summary>
        public bool Write(GH_IWriter writer) => true;
        public bool Read(GH_IReader reader) => true;

        public bool CastFrom(object source)
        {
            if (!GooCast.TryValue(source, typeof(Point3d), out object value))
                return false;
            Value = (Point3d)value;
            return true;
        }
    }

    /// <summary>
    /// Not derived from GH_GeometricGoo&lt;Line&gt;, unlike Grasshopper's GH_Line.
    /// </summary>
    public class GH_Line : IGH_GeometricGoo
    {
        public GH_Line() { }

        public GH_Line(Line value)
        {
            Value = value;
        }

        public Line Value { get; set; }
        public Guid ReferenceID { get; set; }
        public BoundingBox Boundingbox => new BoundingBox(new Point3d(Math.Min(Value.From.X, Value.To.X), Math.Min(Value.From.Y, Value.To.Y), Math.Min(Value.From.Z, Value.To.Z)),
            new Point3d(Math.Max(Value.From.X, Value.To.X), Math.Max(Value.From.Y, Value.To.Y), Math.Max(Value.From.Z, Value.To.Z)));
        public bool IsValid => true;
        public string IsValidWhyNot => IsValid ? "" : "No valid line";
        public string TypeName => "Line";
        public string TypeDescription => "A line segment";
        public IGH_Goo Duplicate() => DuplicateGeometry();
        public IGH_GeometricGoo DuplicateGeometry() => new GH_Line(Value) { ReferenceID = ReferenceID };
        public IGH_GooProxy EmitProxy() => null;
        public bool CastTo<Q>(out Q target) => GooCast.TryCast(Value, out target);
        public object ScriptVariable() => Value;
        public override string ToString() => IsValid ? "Line" : "Invalid line";
        /// <summary>Geometry is not written; internalised geometry is not part of this stand-in.</summary>
        public bool Write(GH_IWriter writer) => true;
        public bool Read(GH_IReader reader) => true;

        public bool CastFrom(object source)
        {
            if (!GooCast.TryValue(source, typeof(Line), out object value))
                return false;
            Value = (Line)value;
            return true;
        }
    }

}
