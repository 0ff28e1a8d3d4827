/*
 * Declares an internal class ToMeter with no members.
 */
using Rhino.Geometry;

namespace Zalbedex.Helpers {
    class ToMeter {
    }
}
