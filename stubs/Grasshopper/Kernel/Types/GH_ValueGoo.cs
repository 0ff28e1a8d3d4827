// Stand-in of the host (Grasshopper), not the host: goo around plain values, and the wrapper for any other object.
using System.Drawing;
using System.Globalization;
using GH_IO.Serialization;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    /// <summary>
    /// Internal here, while Grasshopper's GH_Number is public and derives from
    /// GH_Goo&lt;double&gt;, so code outside this assembly cannot name it.
    /// </summary>
    internal class GH_Number : IGH_Goo
    {
        public GH_Number() { }

        public GH_Number(double value)
        {
            Value = value;
        }

        public double Value { get; set; }
        public bool IsValid => true;
        public string IsValidWhyNot => "";
        public string TypeName => "Number";
        public string TypeDescription => "A double precision floating point number";
        public IGH_Goo Duplicate() => new GH_Number(Value);
        public IGH_GooProxy EmitProxy() => null;
        public bool CastTo<Q>(out Q target) => GooCast.TryCast(Value, out target);
        public object ScriptVariable() => Value;
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);

        public bool CastFrom(object source)
        {
            if (!GooCast.TryValue(source, typeof(double), out object value))
                return false;
            Value = (double)value;
            return true;
        }

        public bool Write(GH_IWriter writer)
        {
            writer.SetDouble("number", Value);
            return true;
        }

        public bool Read(GH_IReader reader)
        {
            var value = Value;
            bool found = reader.TryGetDouble("number", ref value);
            Value = value;
            return found;
        }
    }

    /// <summary>
    /// Implements the interface directly, while Grasshopper's GH_Integer derives from
    /// GH_Goo&lt;int&gt;, so here it is no GH_Goo&lt;int&gt;.
    /// </summary>
    public class GH_Integer : IGH_Goo
    {
        public GH_Integer() { }

        public GH_Integer(int value)
        {
            Value = value;
        }

        public int Value { get; set; }
        public bool IsValid => true;
        public string IsValidWhyNot => "";
        public string TypeName => "Integer";
        public string TypeDescription => "A 32-bit signed integer";
        public IGH_Goo Duplicate() => new GH_Integer(Value);
        public IGH_GooProxy EmitProxy() => null;
        public bool CastTo<Q>(out Q target) => GooCast.TryCast(Value, out target);
        public object ScriptVariable() => Value;
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);

        public bool CastFrom(object source)
        {
            if (!GooCast.TryValue(source, typeof(int), out object value))
                return false;
            Value = (int)value;
            return true;
        }

        public bool Write(GH_IWriter writer)
        {
            writer.SetInt32("number", Value);
            return true;
        }

        public bool Read(GH_IReader reader)
        {
            var value = Value;
            bool found = reader.TryGetInt32("number", ref value);
            Value = value;
            return found;
        }
    }

    /// <summary>
    /// Internal here, while Grasshopper's GH_String is public.
    /// </summary>
    internal class GH_String : IGH_Goo
    {
        public GH_String() { }

        public GH_String(string value)
        {
            Value = value;
        }

        public string Value { get; set; }
        public bool IsValid => true;
        public string IsValidWhyNot => "";
        public string TypeName => "Text";
        public string TypeDescription => "A string of characters";
        public IGH_Goo Duplicate() => new GH_String(Value);
        public IGH_GooProxy EmitProxy() => null;
        public bool CastTo<Q>(out Q target) => GooCast.TryCast(Value, out target);
        public object ScriptVariable() => Value;
        public override string ToString() => Value;

        public bool CastFrom(object source)
        {
            if (!GooCast.TryValue(source, typeof(string), out object value))
                return false;
            Value = (string)value;
            return true;
        }

        public bool Write(GH_IWriter writer)
        {
            writer.SetString("text", Value);
            return true;
        }

        public bool Read(GH_IReader reader)
        {
            var value = Value;
            bool found = reader.TryGetString("text", ref value);
            Value = value;
            return found;
        }
    }

    public class GH_Boolean : IGH_Goo
    {
        public GH_Boolean() { }

        public GH_Boolean(bool value)
        {
            Value = value;
        }

        public bool Value { get; set; }
        public bool IsValid => true;
        public string IsValidWhyNot => "";
        public string TypeName => "Boolean";
        public string TypeDescription => "A true or false value";
        public IGH_Goo Duplicate() => new GH_Boolean(Value);
        public IGH_GooProxy EmitProxy() => null;
        public bool CastTo<Q>(out Q target) => GooCast.TryCast(Value, out target);
        public object ScriptVariable() => Value;
        public override string ToString() => Value ? "True" : "False";

        public bool CastFrom(object source)
        {
            if (!GooCast.TryValue(source, typeof(bool), out object value))
                return false;
            Value = (bool)value;
            return true;
        }

        public bool Write(GH_IWriter writer)
        {
            writer.SetBoolean("boolean", Value);
            return true;
        }

        public bool Read(GH_IReader reader)
        {
            var value = Value;
            bool found = reader.TryGetBoolean("boolean", ref value);
            Value = value;
            return found;
        }
    }

    /// <summary>
    /// Internal here, while Grasshopper's GH_Colour is public.
    /// </summary>
    internal class GH_Colour : IGH_Goo
    {
        public GH_Colour() { }

        public GH_Colour(Color value)
        {
            Value = value;
        }

        public Color Value { get; set; }
        public bool IsValid => true;
        public string IsValidWhyNot => "";
        public string TypeName => "Colour";
        public string TypeDescription => "An ARGB colour";
        public IGH_Goo Duplicate() => new GH_Colour(Value);
        public IGH_GooProxy EmitProxy() => null;
        public bool CastTo<Q>(out Q target) => GooCast.TryCast(Value, out target);
        public object ScriptVariable() => Value;
        public override string ToString() => Value.Name;

        public bool CastFrom(object source)
        {
            if (!GooCast.TryValue(source, typeof(Color), out object value))
                return false;
            Value = (Color)value;
            return true;
        }

        public bool Write(GH_IWriter writer)
        {
            writer.SetDrawingColor("colour", Value);
            return true;
        }

        public bool Read(GH_IReader reader)
        {
            var value = Value;
            bool found = reader.TryGetDrawingColor("colour", ref value);
            Value = value;
            return found;
        }
    }

    /// <summary>
    /// Internal here, while Grasshopper's GH_Plane is public.
    /// </summary>
    internal class GH_Plane : IGH_Goo
    {
        public GH_Plane() { }

        public GH_Plane(Plane value)
        {
            Value = value;
        }

        public Plane Value { get; set; }
        public bool IsValid => true;
        public string IsValidWhyNot => "";
        public string TypeName => "Plane";
        public string TypeDescription => "A plane: origin and three axes";
        public IGH_Goo Duplicate() => new GH_Plane(Value);
        public IGH_GooProxy EmitProxy() => null;
        public bool CastTo<Q>(out Q target) => GooCast.TryCast(Value, out target);
        public object ScriptVariable() => Value;
        public override string ToString() => Value.ToString();

        public bool CastFrom(object source)
        {
            if (!GooCast.TryValue(source, typeof(Plane), out object value))
                return false;
            Value = (Plane)value;
            return true;
        }

        /// <summary>Planes are not written; nothing saves one.</summary>
        public bool Write(GH_IWriter writer) => true;
        public bool Read(GH_IReader reader) => true;
    }

    /// <summary>Carries any object that has no goo of its own; its value is the object itself.</summary>
    internal class GH_ObjectWrapper : IGH_Goo
    {
        /// <summary>
        /// The only constructor here, while Grasshopper's GH_ObjectWrapper is public and can also
        /// be built empty.
        /// </summary>
        public GH_ObjectWrapper(object value)
        {
            Value = value;
        }

        public object Value { get; }
        public bool IsValid => Value != null;
        public string IsValidWhyNot => IsValid ? "" : "No object";
        public string TypeName => Value?.GetType().Name ?? "Null";
        public string TypeDescription => "A wrapped object";
        public IGH_Goo Duplicate() => new GH_ObjectWrapper(Value);
        public IGH_GooProxy EmitProxy() => null;
        public bool CastFrom(object source) => false;
        public bool CastTo<Q>(out Q target) => GooCast.TryCast(Value, out target);
        public object ScriptVariable() => Value;
        public override string ToString() => Value?.ToString() ?? "Null";
        public bool Write(GH_IWriter writer) => true;
        public bool Read(GH_IReader reader) => true;
    }
}
