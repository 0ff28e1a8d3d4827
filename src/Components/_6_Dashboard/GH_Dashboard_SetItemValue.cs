/*
 * Writes a value, colour and pin state into an existing DashboardItem in place, instead of
 * producing a new object, so the component has no outputs. Each optional input is applied only
 * when it actually has data. An unconnected input therefore leaves that property of the item
 * unchanged.
 */
using Grasshopper.Kernel;
using Zalbedex.Dashboards;
using Zalbedex.Resources;
using System;
using System.Drawing;

namespace Zalbedex.Components._6_Dashboard
{
    public class GH_Dashboard_SetItemValue : Grasshopper_ZalbedexTemplate
    {
        public override GH_Exposure Exposure
        {
            get { return getExposure(GH_Exposure.tertiary); }
        }

        public GH_Dashboard_SetItemValue()
            : base("Dashboard SetValue", "Dashboard SetValue",
                  "Sets the value of a Dashboard Item. It backpropagates in the grasshopper canvas, so you can\nupdate the item value without redrawing the entire dashboard.",
                  "LINK Dashboards", ColorScheme.linkEP)
        {

        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new GH_DashboardItemParam(), "DashboardItem", "DashboardItem", "DashboardItem", GH_ParamAccess.item);
            pManager[pManager.AddNumberParameter("Value", "Value", "Value", GH_ParamAccess.item)].Optional = true;
            pManager[pManager.AddColourParameter("Color", "Color", "Color (optional)", GH_ParamAccess.item)].Optional = true;
            pManager[pManager.AddBooleanParameter("Pin", "Pin", "Pin (optional)", GH_ParamAccess.item)].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var item = GhDataAccessHelper.Fetch<DashboardItem>(DA, this, 0);
            // Without an item there is nothing to change, so the solve ends here.
            if (item == null) return;

            double value = 0;
            // GetData returns false when the optional input has no data, so the default of 0 is
            // never written into the item.
            if (DA.GetData(1, ref value))
            {
                item.Value = value;
            }
            // Black is only the initial value of the local; it reaches the item only if GetData
            // succeeds.
            System.Drawing.Color color = System.Drawing.Color.Black;
            if (DA.GetData(2, ref color))
            {
                item.Color = color;
            }

            bool pin = false;
            // The pin state is written only when a boolean is supplied, so false here never clears
            // an existing pin by default.
            if (DA.GetData(3, ref pin))
            {
                item.PinnedPreview = pin;
            }
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get { return Icons.Dashboard_SetItemValue; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("1337a244-3934-4061-bbe1-ff29bf763b1a"); }
        }
    }
}
