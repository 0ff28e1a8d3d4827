/*
 * Writes a new value into an existing dashboard item, plus a color when one is given, and has no
 * outputs. The item object itself is changed, so every component holding that same item sees the
 * new value without rebuilding the item.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using System.Drawing;
using Zalbedex.Dashboards;
using Zalbedex.Helpers.Basic;

namespace Zalbedex.Components.Obsolete
{
    [Obsolete]
    public class GH_Dashboard_SetItemValueOBSOLETE : Grasshopper_ZalbedexTemplate
    {
        /// <summary>
        /// Hidden from the toolbar; existing definitions that use it still solve.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        public GH_Dashboard_SetItemValueOBSOLETE() : base(
      "Dashboard SetValue",
      "Dashboard SetValue",
      "Sets the value of a Dashboard Item. It backpropagates in the grasshopper canvas, so you can\n" +
      "update the item value without redrawing the entire dashboard.",
      "LINK Dashboards",
      ColorScheme.linkEP,
      LinkPhase.Release)
        {

        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new GH_DashboardItemParam(), "DashboardItem", "DashboardItem", "DashboardItem", GH_ParamAccess.item);
            pManager.AddNumberParameter("Value", "Value", "Value", GH_ParamAccess.item);
            pManager[pManager.AddColourParameter("Color", "Color", "Color (optional)", GH_ParamAccess.item)].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The value is assigned directly onto the fetched item, not onto a copy.
            DashboardItem dashboardItem = GhDataAccessHelper.Fetch<DashboardItem>(DA, this, 0);
            dashboardItem.Value = GhDataAccessHelper.Fetch<double>(DA, this, 1);

            // Black is never applied on its own: the color is written only when GetData returns
            // true, so an unwired Color input leaves the item's color unchanged.
            var color = Color.Black;
            if (DA.GetData(2, ref color))
            {
                dashboardItem.Color = color;
            }
        }
        protected override Bitmap Icon => Resources.Icons.Dashboard_SetItemValue;

        /// <summary>
        /// Saved documents find the component by this Guid, so it must stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("1337a244-3934-4061-bee1-ff29bf763b1b");
    }
}
