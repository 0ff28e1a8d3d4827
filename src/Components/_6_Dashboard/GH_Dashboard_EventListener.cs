/*
 * Adds a pair of right-click entries, the title followed by "_ON" and by "_OFF", to each incoming
 * dashboard item, and outputs for each item whether it is in trueDashboards. Choosing an entry
 * runs SetToTrue or SetToFalse, which adds or removes that item and expires the solution so the
 * boolean tree is rebuilt. The component's own context menu has "Clear list", which empties the
 * list the same way. The output tree reuses the input tree's paths, so results line up with their
 * items.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Zalbedex.Dashboards;
using Zalbedex.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Zalbedex.Components._6_Dashboard
{
    public class GH_Dashboard_EventListener : Grasshopper_ZalbedexTemplate
    {
        /// <summary>
        /// Holds the items switched on across solutions; lookups use List.Contains, so matching
        /// follows the items' Equals.
        /// </summary>
        public List<DashboardItem> trueDashboards = new List<DashboardItem>();

        public GH_Dashboard_EventListener()
            : base("Dashboard EventListener", "Dashboard EventListener",
                  "Adds a right click menu item to the dashboard item. Will add a toggle of true or false to the dashboard",
                  "LINK Dashboards", ColorScheme.standard) { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new GH_DashboardItemParam(), "DashboardItem", "DashboardItem", "DashboardItem", GH_ParamAccess.tree);
            pManager.AddTextParameter("Title", "Title", "Title", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Out", "Out", "Out", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<DashboardItem> itemTree = GhDataAccessHelper.FetchTree<DashboardItem>(DA, this, 0);
            GH_Structure<GH_Boolean> outTree = new GH_Structure<GH_Boolean>();

            string title = GhDataAccessHelper.Fetch<string>(DA, this, 1);
            
            for (int i = 0; i < itemTree.Branches.Count; i++)
            {
                // A new GH_Path is built from the branch path so the output branch mirrors the
                // input branch.
                var path = new Grasshopper.Kernel.Data.GH_Path(itemTree.get_Path(i));
                var branch = itemTree.Branches[i];
                for (int j = 0; j < branch.Count; j++)
                {
                    DashboardItem dashboardItem = branch[j];
                    // A null item still gets a null entry, so each output branch keeps the same
                    // length as its input branch.
                    if (dashboardItem == null) { outTree.Append(null, path); continue; }
                    // The dictionary is created on first use; later components or solutions add to
                    // the same dictionary.
                    if (dashboardItem.RightClickMenuItems == null)
                    {
                        dashboardItem.RightClickMenuItems = new Dictionary<string, DashboardItem.RightClickEventHandler>();
                    }
                    // The ContainsKey checks stop repeated solutions from calling Add with an
                    // existing key, which Dictionary.Add rejects with an exception; the first
                    // handler stored under a key is kept.
                    if(!dashboardItem.RightClickMenuItems.ContainsKey(title+"_ON")) dashboardItem.RightClickMenuItems.Add(title + "_ON", SetToTrue);
                    if(!dashboardItem.RightClickMenuItems.ContainsKey(title + "_OFF")) dashboardItem.RightClickMenuItems.Add(title + "_OFF", SetToFalse);

                    // An item switched on earlier through its "_ON" entry returns true here; all
                    // others return false.
                    outTree.Append(new GH_Boolean(this.trueDashboards.Contains(dashboardItem)), path);
                }
            }
            DA.SetDataTree(0, outTree);
        }

        public void SetToTrue(object sender, DashboardItem.DashboardItemEventArgs e)
        {
            SetTo(sender, e, true);
        }
        public void SetToFalse(object sender, DashboardItem.DashboardItemEventArgs e)
        {
            SetTo(sender, e, false);
        }


        private void SetTo(object sender, DashboardItem.DashboardItemEventArgs e, bool value)
        {
            // The Contains checks keep the list free of duplicates and make removing an absent
            // item do nothing.
            if (value && !trueDashboards.Contains(e.Item))
            {
                trueDashboards.Add(e.Item);
            }
            else if (!value && trueDashboards.Contains(e.Item))
            {
                trueDashboards.Remove(e.Item);
            }
            // Expiring the solution recomputes SolveInstance, so the output reflects the new list.
            ExpireSolution(true);
        }

        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            System.Windows.Forms.ToolStripMenuItem item = new System.Windows.Forms.ToolStripMenuItem("Clear list");
            item.Click += new EventHandler(On_ClearList);
            menu.Items.Add(item);
            // The base menu items are appended after "Clear list".
            base.AppendAdditionalMenuItems(menu);
        }


        private void On_ClearList(object sender, EventArgs e)
        {
            trueDashboards.Clear();
            ExpireSolution(true);
        }



        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get { return Icons.dashboard_io; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("1337aFB6-1AA3-453D-9A5B-965BE574F6E6"); }
        }
    }
}
