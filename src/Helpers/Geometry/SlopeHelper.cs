/*
 * Turns a run and a rise into a slope angle in radians, via arctangent, and into a percent grade.
 * For example, run 4 and rise 1 give 25 percent.
 */
using Grasshopper.Kernel;
using System;

namespace Zalbedex.Helpers.Geometry
{
    public class SlopeHelper
    {
        public SlopeHelper() { }




        public static double SlopeAngle(double horizontalRun, double verticalRise)
        {
            // A run of zero divides to infinity, which Atan maps to ±π/2.
            return Math.Atan(verticalRise / horizontalRun);
        }

        public static double SlopeGrade(double horizontalRun, double verticalRise)
        {
            return (verticalRise / horizontalRun) * 100;
        }
    }
}
