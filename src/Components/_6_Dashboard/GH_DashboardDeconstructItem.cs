/*
 * Grasshopper component that takes one dashboard item and splits it into its settings, one output
 * per property, including child items, targets, associated geometry, nesting depth and parent.
 * SolveInstance reads the item from the single input and writes each property to its output by
 * index. When no item arrives, it stops early and leaves all outputs empty.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Zalbedex.Dashboards;
using Zalbedex.Resources;
using Zalbedex.Setup;

using Rhino.Geometry;

using System;
using System.Drawing;

namespace Zalbedex.Components._6_Dashboard
{
    public class GH_DashboardDeconstructItem : Grasshopper_ZalbedexTemplate
    {
        /// <summary>
        /// Initializes a new instance of the GH_DashboardDeconstructItem class.
        /// </summary>
        public GH_DashboardDeconstructItem()
          : base("Dashboard Deconstruct Item", "Dashboard Deconstruct Item",
              "Gets the properties from a dashboard item",
              "LINK Dashboards", ColorScheme.linkEP)
        {
        }

        /// <summary>
        /// Passes tertiary as the requested toolbar section through the template's getExposure
        /// helper.
        /// </summary>
        public override GH_Exposure Exposure => getExposure(GH_Exposure.tertiary);

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Generic item input, because a DashboardItem is not a built-in Grasshopper type.
            pManager.AddGenericParameter("DashboardItem", "DashboardItem", "DashboardItem", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // The order of registration sets the indices used in SolveInstance, with Name at 0 and
            // Parent at 17; inserting or reordering outputs here means updating every SetData
            // index.
            pManager.AddTextParameter("Name", "Name", "Name, this is the text that will be displayed.", GH_ParamAccess.item);
            pManager.AddTextParameter("_Description", "Description", "Description, this text will be displayed on mouse over", GH_ParamAccess.item);
            pManager.AddNumberParameter("Value", "Value", "Value", GH_ParamAccess.item);
            pManager.AddTextParameter("ValueFormatted", "ValueFormatted", "ValueFormatted", GH_ParamAccess.item);
            pManager.AddNumberParameter("_MinValue", "_MinValue", "MinValue, default is 0", GH_ParamAccess.item);
            pManager.AddNumberParameter("_MaxValue", "_MaxValue", "MaxValue, default is 100", GH_ParamAccess.item);
            pManager.AddBooleanParameter("CapMinMax", "CapMinMax", "CapMinMax", GH_ParamAccess.item);
            pManager.AddColourParameter("_Color", "_Color", "Color. Alpha is used.", GH_ParamAccess.item);
            pManager.AddColourParameter("_TextColor", "_TextColor", "TextColor. Alpha is not used.", GH_ParamAccess.item);
            // Sub items and Targets are list outputs, so they are filled with SetDataList rather
            // than SetData like the single-value outputs around them.
            pManager.AddGenericParameter("_Sub items", "_Sub items", "Sub items, input items here to nest them into the collapsable structure.", GH_ParamAccess.list);
            pManager.AddBooleanParameter("_Show sub", "_Show sub", "Determines whether to collabse the subtargets by default", GH_ParamAccess.item);
            pManager.AddGenericParameter("_Targets", "_Targets", "Targets", GH_ParamAccess.list);
            pManager.AddTextParameter("_units", "_units", "units to show on mouse over etc", GH_ParamAccess.item);
            pManager.AddIntegerParameter("_decimals", "_decimals", "accuracy in decimals.  type 3 for 0.000, and -4 for 10000", GH_ParamAccess.item);
            pManager.AddGenericParameter("_Inherit Item", "_Inherit item", "Use this to input a dashboard item from simulations.\nWe will use default values from the inherited item and overrule with values from this component.", GH_ParamAccess.item);
            pManager.AddGeometryParameter("_Associated Geo", "_Geo", "associated geometry to highlight/select when mouse over.\nA colored mesh will show vertex colors.\nOther meshes will inherit color from component", GH_ParamAccess.list);
            pManager.AddIntegerParameter("NestedDepth", "NestedDepth", "NestedDepth", GH_ParamAccess.item);
            pManager.AddGenericParameter("Parent", "Parent", "Parent", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Reads input 0 by index as a DashboardItem.
            DashboardItem item = GhDataAccessHelper.Fetch<DashboardItem>(DA, this, 0);
            // A null item ends the solve before any SetData call, so this iteration leaves every
            // output empty.
            if(item == null)
            {
                return;
            }

            // Each SetData index matches the position of an output registered in
            // RegisterOutputParams.
            DA.SetData(0, item.Name);
            DA.SetData(1, item.Description);
            DA.SetData(2, item.Value);
            DA.SetData(3, item.ValueFormatted);
            DA.SetData(4, item.MinValue);
            DA.SetData(5, item.MaxValue);
            DA.SetData(6, item.CapMinMax);
            DA.SetData(7, item.Color);
            DA.SetData(8, item.TextColor);
            // Children go to the Sub items list output, while ShowChildren is written separately
            // to the Show sub output.
            DA.SetDataList(9, item.Children);
            DA.SetData(10, item.ShowChildren);
            DA.SetDataList(11, item.Targets);
            DA.SetData(12, item.Units);
            // Digits feeds the _decimals output.
            DA.SetData(13, item.Digits);
            // Index 15 is the associated geometry output, written as a list.
            DA.SetDataList(15, item.AssociatedGeometry);
            // The last two outputs pass through the item's nesting depth and its parent item.
            DA.SetData(16, item.NestedDepth);
            DA.SetData(17, item.Parent);
        }

        /// <summary>
        /// Grasshopper uses this fixed identity to match the component in saved documents.
        /// </summary>
        public override Guid ComponentGuid => new Guid("1337a085-376B-4B6D-B215-2F66B89A5FB0");

        protected override System.Drawing.Bitmap Icon => Icons.DashboardItem;
    }
}
