/*
 * Provides array filling, one- and two-dimensional linear interpolation over key/value tables, and
 * conversions between metres and the active Rhino document's model units. Every unit conversion
 * calls GetConversionFactor afresh, so results follow the document's current unit setting and fall
 * back to metres when no document is open. The list overload and the table overload both end in
 * the first InterpolatedLookup, which clamps to the end values instead of extrapolating.
 */
using System.Collections.Generic;
using System.Linq;
using Zalbedex.Setup;
using Rhino;

namespace Zalbedex.Extensions
{
    public static class NumericExtensions
    {
        /// <summary>
        /// Writes the same value into every slot in place and returns the same array, so calls can
        /// be chained.
        /// </summary>
        public static T[] Populate<T>(this T[] arr, T value)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                arr[i] = value;
            }
            return arr;
        }

        /// <summary>
        /// Keys must be ascending and both lists the same length; an empty key list fails on
        /// keyList[0]. Example: keys {0,10,20}, values {0,100,400}, value 15 finds no match in the
        /// loop, keeps i = 1, gets a = 0.5 and returns 250.
        /// </summary>
        public static double InterpolatedLookup(this in double value, IList<double> keyList, IList<double> valueList)
        {
            if (keyList.Count != valueList.Count)
            {
                throw new System.ArgumentOutOfRangeException("Length of lookup value does not match");
            }

            if (value <= keyList[0])
            {
                return valueList[0];
            }
            if (value >= keyList[keyList.Count - 1])
            {
                return valueList[valueList.Count - 1];
            }

            // Defaults to the last segment; the loop stops one short of it, so values in the final
            // interval fall through to this default.
            int i = keyList.Count - 2;
            for (int j = 0; j < keyList.Count - 2; j++)
            {
                if (value >= keyList[j] && value < keyList[j + 1])
                {
                    i = j;
                    break;
                }
            }

            double a = System.Math.Abs((value - keyList[i]) / (keyList[i + 1] - keyList[i]));
            return (1 - a) * valueList[i] + a * valueList[i + 1];

        }

        /// <summary>
        /// Returns model units per metre; only metres, millimetres, centimetres and feet are
        /// handled, and any other unit setting throws.
        /// </summary>
        public static double GetConversionFactor()
        {
            if (RhinoDoc.ActiveDoc != null)
            {
                switch (RhinoDoc.ActiveDoc.ModelUnitSystem)
                {
                    case UnitSystem.Meters:
                        return 1;
                    case UnitSystem.Millimeters:
                        return 1000;
                    case UnitSystem.Centimeters:
                        return 100;
                    case UnitSystem.Feet:
                        return 1 / 0.3048;
                    default:
                        throw new System.Exception("unknown units");
                }
            }

            // With no open document, lengths are treated as already being in metres.
            return 1;
        }

        public static double ToMeter(this double length)
        {
            return length / GetConversionFactor();
        }
        /// <summary>
        /// The int overloads cast the double result, truncating toward zero, so 2599 mm becomes 2
        /// m.
        /// </summary>
        public static int ToMeter (this int length)
        {
            return (int)(length / GetConversionFactor());
    }
        public static double FromMeter(this double length)
        {
            return length * GetConversionFactor();
        }

        public static int FromMeter (this int length)
        {
            return (int)(length * GetConversionFactor());
        }
        /// <summary>
        /// Areas scale by the factor squared, so in millimetres 2,500,000 becomes 2 m².
        /// </summary>
        public static int ToM2(this int area)
        {
            return (int)(area / (GetConversionFactor() * GetConversionFactor()));
        }

        public static double ToM2(this double area)
        {
            return (area / (GetConversionFactor() * GetConversionFactor()));
        }

        public static double FromM2(this double area)
        {
            return area * (GetConversionFactor() * GetConversionFactor());
        }


        /// <summary>
        /// Performs the same lookup with the value list as the receiver, so a row of values can be
        /// read off directly.
        /// </summary>
        public static double InterpolatedLookup(this List<double> valueList, List<double> keyList, double value)
        {
            return InterpolatedLookup(in value, keyList, valueList);
        }

        /// <summary>
        /// Bilinear lookup: row 0 holds the column keys and column 0 holds the row keys, and the
        /// corner cell is ignored. Each of two neighbouring rows is interpolated at columnValue,
        /// and then the two results are interpolated at rowValue.
        /// </summary>
        public static double InterpolatedLookup(this double[,] table, double columnValue, double rowValue)
        {
            var rowKeys = table.GetCol(0);
            int lowerRow = rowKeys.Count - 1;
            int upperRow = rowKeys.Count - 1;
            double interpolatedRowValue;

            var colKeys = table.GetRow(0);
            colKeys.RemoveAt(0);
            // Finds the first data row whose key exceeds rowValue; if none does, both rows stay at
            // the last row.
            for (int i = 1; i < table.GetLength(0); i++)
            {
                //get full row
                var row = table.GetRow(i);
                if (row[0] > rowValue)
                {
                    double a = row[0] - rowValue;
                    double b = table.GetRow(i)[0];
                    interpolatedRowValue = (a / (b - table.GetRow(i - 1)[0]));
                    interpolatedRowValue = interpolatedRowValue > 1 ? 1 : interpolatedRowValue < 0 ? 0 : interpolatedRowValue;
                    // Clamping to 1 keeps the header row out of the data rows even when rowValue
                    // is below the first row key.
                    lowerRow = System.Math.Max(i - 1, 1);
                    upperRow = i;
                    if (lowerRow >= table.GetLength(1) - 1)
                    {
                        break;
                    }
                    else
                    {
                        upperRow = lowerRow + 1;
                        break;
                    }
                }
            }

            var valueList0 = table.GetRow(lowerRow);
            var valueList1 = table.GetRow(upperRow);

            valueList0.RemoveAt(0);
            valueList1.RemoveAt(0);

            var val0 = valueList0.InterpolatedLookup(colKeys, columnValue);
            var val1 = valueList1.InterpolatedLookup(colKeys, columnValue);

            // The two-key lookup clamps, so a rowValue outside the pair, or equal keys when both
            // rows are the last one, returns val0 or val1 without dividing by zero.
            return rowValue.InterpolatedLookup(new List<double>()
            {
                table[lowerRow,0],
                table[upperRow,0],
            }, new List<double>()
            {
                val0,
                val1
            });
        }
    }
}
