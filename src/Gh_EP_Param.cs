using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;


namespace Zalbedex
{
    /// <summary>
    /// Base for dashboard parameters. Names gain a "LINK " prefix, and the category is fixed to
    /// "LINK Dashboards" so parameters share the tab with the components.
    /// </summary>
    public abstract class Gh_EP_Param<T> : GH_PersistentParam<T> where T : class, IGH_Goo
    {

        protected string guidPrefix = "1";

        /// <summary>
        /// Base constructor for all Electric Particle InputParameters
        /// </summary>
        /// <param name="name">Name of the Parameter</param>
        /// <param name="nickname">The name convention for users that need a short understanding of what the parameter is. Name of the variable with lower case and spaces instead of "_".</param>
        /// <param name="description">Description for the parameter</param>
        /// <param name="subcategory">Name of the Subcategory</param>
        public Gh_EP_Param(string name, string nickname, string description, string subcategory) : base("LINK " + name, "LINK " + nickname, description, "LINK Dashboards", subcategory) { }

        /// <summary>
        /// Shared icon for derived parameters; each derived parameter decides whether to return it.
        /// </summary>
        protected System.Drawing.Bitmap IconDashboardItemParam => Zalbedex.Resources.Icons.DashboardItem_Param;



    }

}
