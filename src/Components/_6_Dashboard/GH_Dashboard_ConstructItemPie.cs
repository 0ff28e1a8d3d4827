/*
 * Turns an incoming dashboard item into a pie chart item: DashboardItemPie.FromAnother builds it
 * from the inherited item, the inherited item's children are carried over, and the sub items input
 * supplies the nested items. The result is written to a generic output with a reference to this
 * component.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Zalbedex.Dashboards;
using Zalbedex.Resources;

namespace Zalbedex.Components._6_Dashboard
{
    public class GH_Dashboard_ConstructItemPie : Grasshopper_ZalbedexTemplate
    {
        public override GH_Exposure Exposure => getExposure(GH_Exposure.primary);


        public GH_Dashboard_ConstructItemPie() : base("Dashboard Piechart", "Dashboard Piechart",
            "Constructs a Piechart Dashboard Item.", "LINK Dashboards",
            ColorScheme.linkEP, LinkPhase.Release)
        {
            
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Both inputs are required, so the solve is skipped by Grasshopper until an inherited
            // item and a sub item list are present.
            pManager.AddParameter(new GH_DashboardItemParam(), "_Inherit Item", "_Inherit item", "Use this to input a dashboard item from simulations.\nWe will use default values from the inherited item and overrule with values from this component.", GH_ParamAccess.item);
            pManager.AddGenericParameter("_Sub items", "_Sub items", "Sub items, input items here to nest them. Their children will be ignored.", GH_ParamAccess.list);
            
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("DashboardItem", "DashboardItem", "DashboardItem", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Input
            DashboardItem inherit = null;
            DA.GetData(0, ref inherit);
            List<DashboardItem> subtargets = new List<DashboardItem>();
            DA.GetDataList(1, subtargets);
            
            // Children come from the inherited item unchanged; the wired sub items are stored in
            // NestedItems and are not linked back through Parent.
            var pie = DashboardItemPie.FromAnother(inherit);
            pie.Children = inherit.Children; // Feed along the nested children
            pie.NestedItems = subtargets;
            // Records this component on the pie item before it is output.
            pie.Component = this;

            DA.SetData(0, pie);
       
        }

        protected override Bitmap Icon => Icons.DashboardPie;

        public override Guid ComponentGuid => new Guid("1337af43-f054-4632-9adb-ac93b6fff84d");
    }
}
