// Stand-in of the host (Grasshopper), not the host: the plain conversions data gets between parameters.
using System;
using System.Drawing;
using System.Globalization;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    internal static class GooCast
    {
        /// <summary>
        /// The data as a T: the object itself, the goo's value, a number/integer/text/boolean/colour/plane
        /// conversion of that value, a goo built around it, and last the goo's own CastTo.
        /// </summary>
        public static bool TryCast<T>(object data, out T target)
        {
            target = default;
            if (data == null)
                return false;
            if (data is T same)
            {
                target = same;
                return true;
            }
            var goo = data as IGH_Goo;
            object value = goo != null ? goo.ScriptVariable() : data;
            Type want = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (value != null && want.IsInstanceOfType(value) || TryValue(value, want, out value))
            {
                target = (T)value;
                return true;
            }
            if (typeof(IGH_Goo).IsAssignableFrom(want) && Wrap(goo != null ? goo.ScriptVariable() : data) is T wrapped)
            {
                target = wrapped;
                return true;
            }
            return goo != null && goo.CastTo(out target);
        }

        /// <summary>Plain value conversions; the value may itself be goo, whose value is used.</summary>
        public static bool TryValue(object value, Type want, out object result)
        {
            result = null;
            if (value is IGH_Goo goo)
                value = goo.ScriptVariable() is object inner && !(inner is IGH_Goo) ? inner : goo.ToString();
            if (value == null)
                return false;
            if (want.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }
            var inv = CultureInfo.InvariantCulture;
            bool isNumber = value is double || value is float || value is int || value is long || value is short || value is decimal;
            if (want == typeof(double) || want == typeof(int))
            {
                double d;
                if (isNumber)
                    d = Convert.ToDouble(value, inv);
                else if (value is bool b)
                    d = b ? 1 : 0;
                else if (!(value is string s && double.TryParse(s, NumberStyles.Float, inv, out d)))
                    return false;
                result = want == typeof(int) ? (object)(int)Math.Round(d) : d;
                return true;
            }
            if (want == typeof(bool))
            {
                if (isNumber)
                    result = Convert.ToDouble(value, inv) != 0;
                else if (value is string s)
                {
                    s = s.Trim().ToLowerInvariant();
                    if (s == "true" || s == "yes" || s == "1") result = true;
                    else if (s == "false" || s == "no" || s == "0") result = false;
                }
                return result != null;
            }
            if (want == typeof(string))
            {
                result = value is IFormattable f ? f.ToString(null, inv) : value.ToString();
                return true;
            }
            if (want == typeof(Color))
            {
                if (value is int argb)
                    result = Color.FromArgb(argb);
                else if (value is string s)
                {
                    try { result = ColorTranslator.FromHtml(s.Trim()); }
                    catch (Exception) { return false; }
                }
                return result != null;
            }
            if (want == typeof(Plane) && value is Point3d origin)
            {
                result = new Plane(origin, Vector3d.ZAxis);
                return true;
            }
            if (want == typeof(Point3d) && value is Plane plane)
            {
                result = plane.Origin;
                return true;
            }
            return false;
        }

        /// <summary>Goo that carries the object on: goo stays as it is, known values get their goo, the rest is wrapped.</summary>
        public static IGH_Goo Wrap(object data)
        {
            switch (data)
            {
                case null: return null;
                case IGH_Goo goo: return goo;
                case double d: return new GH_Number(d);
                case float f: return new GH_Number(f);
                case int i: return new GH_Integer(i);
                case string s: return new GH_String(s);
                case bool b: return new GH_Boolean(b);
                case Color c: return new GH_Colour(c);
                case Plane p: return new GH_Plane(p);
                default: return GH_Convert.ToGeometricGoo(data) ?? (IGH_Goo)new GH_ObjectWrapper(data);
            }
        }
    }
}
