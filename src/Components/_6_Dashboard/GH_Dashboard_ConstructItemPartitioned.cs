/*
 * Turns an incoming dashboard item into a partitioned item: DashboardItemPartitioned.FromAnother
 * builds it from the inherited item, the inherited item's children are carried over, and the sub
 * items input becomes its nested items. The result is written to a generic output together with a
 * reference to this component.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Zalbedex.Dashboards;
using Zalbedex.Resources;

namespace Zalbedex.Components._6_Dashboard
{
    public class GH_Dashboard_ConstructItemPartitioned : Grasshopper_ZalbedexTemplate
    {
        public override GH_Exposure Exposure => getExposure(GH_Exposure.primary);


        public GH_Dashboard_ConstructItemPartitioned() : base("Dashboard SplittedItem", "Dashboard SplittedItem",
            "Constructs a Dashboard Item that is Split in categories.", "LINK Dashboards",
            ColorScheme.linkEP, LinkPhase.Release)
        {
            
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Neither input is marked optional, so Grasshopper reports missing data and skips the
            // solve until both are supplied.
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

            // Children is assigned from the inherited item, while the sub items go into
            // NestedItems instead of Children and their Parent is not set here.
            var partitioned = DashboardItemPartitioned.FromAnother(inherit);
            partitioned.Children = inherit.Children; // Feed along the nested children
            partitioned.NestedItems = subtargets;
            // Records this component on the item, as the plain item component does.
            partitioned.Component = this;

            DA.SetData(0, partitioned);
       
        }

        protected override Bitmap Icon => Icons.DashboardPartitioned;

        public override Guid ComponentGuid => new Guid("1337a8d4-2c45-48f2-9b28-99f13d1fd1ad");
    }
}
