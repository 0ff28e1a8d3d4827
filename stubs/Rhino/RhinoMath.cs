// Stand-in of the host (Rhino), not the host: the maths helper src/ calls.
using System;

namespace Rhino
{
    public static class RhinoMath
    {
        public static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}
