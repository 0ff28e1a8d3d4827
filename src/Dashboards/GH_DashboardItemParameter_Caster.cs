using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Grasshopper.Kernel;

namespace Zalbedex.Dashboards
{
    /// <summary>
    /// Casts objects into dashboard items
    /// </summary>
    public static class GH_DashboardItemParameter_Caster
    {
        /// <summary>
        /// Returns no preferred cast for any object
        /// </summary>
        public static DashboardItem CastPreferred(object data) => null;
    }
}
