/*
 * Formats numbers and computes slope angle and grade from run and rise.
 */
using System;

namespace Zalbedex.Misc {
    public class Misc {
        public static string GetFormattedValue(double value, int digits) {
            double rounding = Math.Pow(10, -digits);

            // Negative digits round to tens, e.g. -2 turns 1250 into 1200 (midpoint to even).
            if (digits < 0) {
                return (Math.Round(value / rounding, 0) * rounding).ToString();
            }


            return (value.ToString("F" + digits));

        }

        public static double SlopeAngle(double horizontalRun, double verticalRise) {
            // The result is in radians.
            return Math.Atan(verticalRise / horizontalRun);
        }
        public static double SlopeGrade(double horizontalRun, double verticalRise) {
            // The result is a percent, e.g. run 4 and rise 1 give 25.
            return (verticalRise / horizontalRun) * 100;
        }
    }
}
