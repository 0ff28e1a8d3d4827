// Stand-in of the host (Grasshopper), not the host: the base classes a plug-in derives its own goo types from.
using System;
using GH_IO.Serialization;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected T m_value;

        protected GH_Goo()
        {
        }

        protected GH_Goo(T internal_data)
        {
            m_value = internal_data;
        }

        public virtual T Value
        {
            get => m_value;
            set => m_value = value;
        }

        public abstract bool IsValid { get; }
        public virtual string IsValidWhyNot => IsValid ? string.Empty : "Invalid " + TypeName;
        public abstract string TypeName { get; }
        public abstract string TypeDescription { get; }
        public abstract IGH_Goo Duplicate();
        public virtual IGH_GooProxy EmitProxy() => null;
        public virtual bool CastFrom(object source) => false;
        public virtual bool CastTo<Q>(out Q target) => GooCast.TryCast(Value, out target);
        public virtual object ScriptVariable() => Value;
        public abstract override string ToString();
        public virtual bool Write(GH_IWriter writer) => true;
        public virtual bool Read(GH_IReader reader) => true;
    }

    /// <summary>
    /// Holds only the reference id, while Grasshopper's GH_GeometricGoo also has
    /// IsReferencedGeometry, LoadGeometry and ClearCaches for derived types to override.
    /// </summary>
    public abstract class GH_GeometricGoo<T> : GH_Goo<T>, IGH_GeometricGoo
    {
        protected GH_GeometricGoo()
        {
        }

        protected GH_GeometricGoo(T internal_data) : base(internal_data)
        {
        }

        public virtual Guid ReferenceID { get; set; }
        public abstract BoundingBox Boundingbox { get; }
        public abstract IGH_GeometricGoo DuplicateGeometry();
        public abstract BoundingBox GetBoundingBox(Transform xform);
        public abstract IGH_GeometricGoo Transform(Transform xform);
        public abstract IGH_GeometricGoo Morph(SpaceMorph xmorph);
    }
}
