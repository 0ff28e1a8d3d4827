/*
 * Abstract base for persistent Grasshopper parameters whose goo is a reference type; the
 * constructor files every subclass under the dashboard tab, appends a configured suffix to the
 * description, and subclasses share one icon through the property.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace Zalbedex.Abstract
{
    public abstract class EP_DashboardItemParamBase<T> : GH_PersistentParam<T> where T : class, IGH_Goo
    {
        protected string guidPrefix = "0";

        /// <summary>
        /// The subcategory argument is not passed on; category and subcategory are both fixed to
        /// the dashboard tab.
        /// </summary>
        public EP_DashboardItemParamBase(string name, string nickname, string description, string subcategory) : base(name, nickname, description + Setup.Config.LINKSuffix(""), "LINK Dashboards", "LINK Dashboards")
        {

        }
        protected System.Drawing.Bitmap IconDashboardItemParam
        {
            get { return Resources.Icons_1_Parameters.LINK_Param_Dashboard_Item; }
        }
    }
}
