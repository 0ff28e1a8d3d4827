/*
 * Hidden, obsolete Grasshopper component that draws a dashboard overlay in Rhino viewports from a
 * flattened list of items, optional properties and an enable flag. A Dashboard is created when the
 * component is added to a document. Each solve refills the item list, then either enables the
 * dashboard and its mouse callback or disables both. Drawing happens in a DrawForeground handler
 * hooked onto Rhino's display pipeline before each solve, re-hooked when the document loads and
 * unhooked when the component is removed. The viewport-preview and draw paths keep the dashboard's
 * enabled state in line with the component's hidden and locked flags.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Zalbedex.Dashboards;
using Zalbedex.Resources;
using Zalbedex.Setup;
using Rhino.Display;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Zalbedex.Components.Obsolete
{
    [Obsolete]
    public class GH_Dashboard_Show_OBSOLETE : Grasshopper_ZalbedexTemplate
    {
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Reused across solves; it is handed to the dashboard as its items and read again during
        /// preview drawing.
        /// </summary>
        private List<DashboardItem> items = new List<DashboardItem>(8);
        /// <summary>
        /// Holds the last enable input, kept as a field so preview drawing can check it between
        /// solves.
        /// </summary>
        bool enable;
        /// <summary>
        /// Created in AddedToDocument and set to null on removal; SolveInstance assumes it already
        /// exists.
        /// </summary>
        Dashboard dashboard;

        public GH_Dashboard_Show_OBSOLETE()
            : base("Dashboard Show", "D-show", "Show the dashboards!", "LINK Dashboards", ColorScheme.linkEP)
        {
            PathToExample = @"\\fileserver.example\Shared\Dashboards\Dashboard Test.gh";
            PathToGif = @"\\fileserver.example\Shared\Dashboards\Dashboards.png";
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            var itemsIndex = pManager.AddGenericParameter("Items", "Items", "Items", GH_ParamAccess.list);
            // Flatten lets items from any tree structure arrive as one list.
            pManager[itemsIndex].DataMapping = GH_DataMapping.Flatten;
            pManager[itemsIndex].Optional = true; // this must allow for null in case we want to Clear()

            var propertiesIndex = pManager.AddGenericParameter("_Properties", "_Props", "Properties from a properties component", GH_ParamAccess.item);
            pManager[propertiesIndex].Optional = true;

            var enableIndex = pManager.AddBooleanParameter("_Enable", "_Enable", "Enable", GH_ParamAccess.item, true);
            pManager[enableIndex].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
        }

        public override void AddedToDocument(GH_Document document)
        {
            dashboard = new Dashboard(this);
            base.AddedToDocument(document);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Drops the previous solve's items before GetDataList fills the list again.
            items.Clear();
            DA.GetDataList(0, items);

            // If the optional properties input is empty, GetData leaves this default-constructed
            // instance in place.
            DashboardProperties properties = new DashboardProperties();
            DA.GetData(1, ref properties);

            // Reset to true so that a false from an earlier solve does not persist when the input
            // has no data.
            enable = true;
            DA.GetData(2, ref enable);

            if (enable && items != null && items.Count > 0)
            {
                dashboard.Enabled = true;
                dashboard.Items = items;
                dashboard.ImportProperties(properties);
                dashboard.SetOwnerOnItems();

                if (dashboard.MouseCallback != null)
                {
                    dashboard.MouseCallback.Enabled = true;
                }
            }
            else
            {
                dashboard.Enabled = false;
                if (dashboard.MouseCallback != null)
                {
                    dashboard.MouseCallback.Enabled = false;
                }
            }

            // RunCount counts the SolveInstance calls in the current solution.
            Message = $"{this.RunCount} Dashboards";

            Versioning.PrintVersionInfo(this);
        }

        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            // Turns the dashboard back on during preview when the component is enabled, visible
            // and unlocked and has items, so the overlay returns after DrawForeground has switched
            // it off.
            if (dashboard != null && enable && !Hidden && !Locked && items.Count > 0)
            {
                dashboard.Enabled = true;
                dashboard.MouseCallback.Enabled = true;
            }

            base.DrawViewportMeshes(args);
        }

        void DrawForeground(object sender, DrawEventArgs e)
        {
            // Draws only while the dashboard is enabled and the component is visible and unlocked;
            // otherwise it switches off the dashboard and its mouse callback so the overlay stops
            // drawing and reacting.
            if (dashboard != null && dashboard.Enabled && !Hidden && !Locked)
            {
                dashboard.DrawDashboardOverlay(e.Display);
                dashboard.MouseCallback.Enabled = true;
            }
            else
            {
                if (dashboard != null)
                {
                    dashboard.Enabled = false;
                    dashboard.MouseCallback.Enabled = false;
                }
            }
        }

        public override void RemovedFromDocument(GH_Document document)
        {
            base.RemovedFromDocument(document);
            if (dashboard.MouseCallback != null)
            {
                dashboard.MouseCallback.Enabled = false;
            }
            dashboard = null;
            // Unhooks the handler so the removed component is no longer called on every redraw.
            DisplayPipeline.DrawForeground -= DrawForeground;
        }

        public override void DocumentContextChanged(GH_Document document, GH_DocumentContext context)
        {
            if (dashboard != null)
            {
                dashboard.Enabled = false;
                // Unhooks first and hooks again only on Loaded, so an unloaded document stops
                // drawing and a reload does not add a second subscription.
                DisplayPipeline.DrawForeground -= DrawForeground;
                if (context == GH_DocumentContext.Loaded)
                {
                    DisplayPipeline.DrawForeground += DrawForeground;
                    dashboard.Enabled = true;
                }
            }
        }

        protected override void BeforeSolveInstance()
        {
            // Removing before adding keeps exactly one subscription, because removing a handler
            // that is not attached has no effect.
            DisplayPipeline.DrawForeground -= DrawForeground;
            DisplayPipeline.DrawForeground += DrawForeground;
        }

        protected override Bitmap Icon => Icons.DashboardShow;

        public override Guid ComponentGuid => new Guid("1337ac6e-45a3-44b8-a998-13d3d50dfe0e");
    }
}
