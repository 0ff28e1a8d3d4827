/*
 * A Grasshopper component that feeds a list of dashboard items, optional properties and an enable
 * flag into a Dashboard that draws in the Rhino viewport. SolveInstance copies the inputs onto the
 * dashboard, places it (a saved anchor override beats optional _X/_Y inputs, which beat the
 * properties), and picks the overlay or foreground draw channel. Handlers for undo-state changes,
 * DrawForeground and document context switches keep the dashboard's conduit and mouse callback in
 * step with the component's Hidden and Locked state. They are attached by removing and then
 * adding, so repeated calls leave one subscription. The anchor override, logo and draw channel are
 * saved through Write and Read, and _X and _Y can be inserted as extra inputs.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Undo;
using Zalbedex;
using Zalbedex.Dashboards;
using Zalbedex.Resources;
using Rhino.Display;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ToolStripComboBox = Zalbedex.Helpers.GrasshopperHelper.ContextMenuHelper.ToolStripComboBoxWithLabel;

namespace Zalbedex.Components._6_Dashboard
{
    public class GH_Dashboard_Show : Grasshopper_ZalbedexTemplate, IGH_VariableParameterComponent
    {
        /// <summary>
        /// Last _Enable value. The preview and undo handlers read it to decide whether the
        /// dashboard may switch on.
        /// </summary>
        bool enable = false;
        /// <summary>
        /// Reused across solves and cleared at the start of each one; it also holds the data that
        /// Export Data writes.
        /// </summary>
        List<DashboardItem> items = new List<DashboardItem>(8);
        /// <summary>
        /// Created in AddedToDocument and set to null in RemovedFromDocument. SolveInstance uses it
        /// without a null check, so it relies on AddedToDocument having run.
        /// </summary>
        public Dashboard dashboard;
        /// <summary>
        /// Screen point picked from the context menu. When set it takes precedence over _X/_Y and
        /// the properties, and it is persisted by Write/Read.
        /// </summary>
        Point? anchorOverride;
        /// <summary>
        /// Replaced by a fresh instance each solve. ResetPoint falls back to its X/Y.
        /// </summary>
        DashboardProperties dashboardProperties;
        public override GH_Exposure Exposure => getExposure(GH_Exposure.secondary);
        /// <summary>
        /// Its integer value doubles as the Draw Channel combo index, and OnOverlayChange casts the
        /// index straight back, so the enum order must match the combo entries.
        /// </summary>
        public Dashboard.DrawChannel DrawChannel = Dashboard.DrawChannel.Auto;
        /// <summary>
        /// Shown in the logo combo as value minus one, and set from it as index plus one.
        /// </summary>
        public Dashboard.LogoDisplay LogoDisplay = Dashboard.LogoDisplay.Disabled;
        /// <summary>
        /// Both stay null while the matching optional input has not been inserted.
        /// </summary>
        int? x;
        int? y;
        public GH_Dashboard_Show() : base("Dashboard Show", "Dashboard Show", "Show the dashboards!", "LINK Dashboards", ColorScheme.linkEP, Grasshopper_ZalbedexTemplate.LinkPhase.Release, "")
        {
            PathToExample = "\\\\fileserver.example\\Shared\\Grasshopper\\Dashboards\\Dashboard Test.gh";
            PathToGif = "\\\\fileserver.example\\Shared\\Grasshopper\\Dashboards\\Dashboards.png";
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            var itemsIndex = pManager.AddParameter(new GH_DashboardItemParam(), "Items", "Items", "Items", GH_ParamAccess.list);
            // No data mapping, so the item list reaches SolveInstance as supplied.
            pManager[itemsIndex].DataMapping = GH_DataMapping.None;
            pManager[itemsIndex].Optional = true;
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

            // Under the LINK configuration, a disabled logo is promoted to white before the
            // dashboard is built.
            if (Setup.Config.IsLINK())
            {
                if (LogoDisplay == Dashboard.LogoDisplay.Disabled)
                {
                    LogoDisplay = Dashboard.LogoDisplay.White;
                }
            }

            dashboard = new Dashboard(this, null)
            {
                Logo = LogoDisplay,
            };
            base.AddedToDocument(document);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            // Without an active Rhino document the solve does nothing and the dashboard keeps its
            // previous state.
            if (Rhino.RhinoDoc.ActiveDoc is null)
            {
                return;
            }
            // This is how you can hook up into the undo call stack
            Instances.ActiveCanvas.Document.UndoStateChanged -= Document_UndoStateChanged;
            Instances.ActiveCanvas.Document.UndoStateChanged += Document_UndoStateChanged;
            items.Clear();

            // If nothing is connected, items stays empty and the dashboard is disabled below.
            DA.GetDataList(0, items);

            // Defaults stay in place when no properties are connected, because GetData then leaves
            // the reference untouched.
            dashboardProperties = new DashboardProperties();
            DA.GetData(1, ref dashboardProperties);

            // _X and _Y exist only after the user inserts them, so they are looked up by name
            // rather than by index.
            if (Params.Input.Any(p => p.Name == "_X"))
            {
                x = GhDataAccessHelper.Fetch<int>(DA, this, "_X");
            }
            else
            {
                x = null;

            }

            if (Params.Input.Any(p => p.Name == "_Y"))
            {
                y = GhDataAccessHelper.Fetch<int>(DA, this, "_Y");
            }
            else
            {
                y = null;

            }

            // Reset to true first, so a missing _Enable value counts as enabled.
            enable = true;
            DA.GetData("_Enable", ref enable);

            // The dashboard is enabled only when the flag is on and at least one item arrived.
            if (enable && items != null && items.Count > 0)
            {
                dashboard.Enabled = true;
                dashboard.Items = items;
                // Fonts are reset to the defaults before the properties are imported, so imported
                // properties can override them each solve.
                dashboard.FontDescription = dashboard.FontDescriptionDefault;
                dashboard.FontBar = dashboard.FontBarDefault;
                dashboard.ImportProperties(this.dashboardProperties);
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
            // For example, with an override at (300,150) and _X = 20, the dashboard sits at
            // 300,150. Without an override, _X = 20 sets both dashboard.X and
            // dashboardProperties.X to 20. A negative value leaves X as set earlier, e.g. by
            // ImportProperties.
            if (anchorOverride.HasValue)
            {
                dashboard.X = anchorOverride.Value.X;
                dashboard.Y = anchorOverride.Value.Y;
            }
            else
            {
                if (x.HasValue && x >= 0)
                {
                    dashboard.X = dashboardProperties.X = x.Value;
                }
                if (y.HasValue && y >= 0)
                {
                    dashboard.Y = dashboardProperties.Y = y.Value;
                }
            }

            dashboard.Logo = LogoDisplay;

            // Auto starts on the overlay channel and switches to foreground as soon as any
            // flattened item carries a valid mesh with vertex colors. The inner break leaves the
            // geometry loop and the check below leaves the item loop.
            if (DrawChannel == Dashboard.DrawChannel.Auto)
            {
                dashboard.UseOverlayChannel = true;
                // This needs to go through all items.
                foreach (var dashboardItem in dashboard.GetFlattenedItemList().Where(it => it?.AssociatedGeometry?.Any() == true))
                {
                    foreach (var geometry in dashboardItem.AssociatedGeometry)
                    {
                        if (geometry is GH_Mesh mesh)
                        {
                            if (mesh.IsValid)
                            {
                                if (mesh.Value.VertexColors?.Any() == true)
                                {
                                    dashboard.UseOverlayChannel = false;
                                    break;
                                }
                            }
                        }
                    }

                    if (dashboard.UseOverlayChannel == false)
                    {
                        break;
                    }
                }
            }
            else
            {
                // Explicit choices map Overlay to true and Foreground to false.
                dashboard.UseOverlayChannel = DrawChannel == Dashboard.DrawChannel.Overlay;
            }


            SetMessage();
        }

        void SetMessage()
        {
            // For example, "Anchor saved to 300, 150" with an override, otherwise "Anchor
            // inherited at …" with the current position.
            Message = anchorOverride.HasValue ? $"Anchor saved to {dashboard.X}, {dashboard.Y}" : $"Anchor inherited at {dashboard.X}, {dashboard.Y}";
            //assured that it updated
            Instances.ActiveCanvas.Refresh();
        }
        /// <summary>
        /// Preview only ever switches the dashboard on, and only while it is enabled, visible,
        /// unlocked and has items; switching it off is left to DrawForeground and the undo handler.
        /// </summary>
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            if (dashboard != null && enable && !Hidden && !Locked && items.Count > 0)
            {
                dashboard.Enabled = true;
                dashboard.conduit.Enabled = true;
                dashboard.MouseCallback.Enabled = true;
            }
            base.DrawViewportMeshes(args);
        }
        /// <summary>
        /// Attached in BeforeSolveInstance. It tests dashboard.Enabled rather than the _Enable
        /// field, and turns the dashboard, conduit and mouse callback off together whenever the
        /// component is hidden or locked.
        /// </summary>
        private void DrawForeground(object sender, DrawEventArgs e)
        {
            if (dashboard != null && dashboard.Enabled && !Hidden && !Locked)
            {
                dashboard.MouseCallback.Enabled = true;
                dashboard.conduit.Enabled = true;
            }
            else if (dashboard != null)
            {
                dashboard.Enabled = false;
                dashboard.conduit.Enabled = false;
                dashboard.MouseCallback.Enabled = false;
            }
        }

        /// <summary>
        /// Both handlers are detached and the conduit and mouse callback switched off before the
        /// reference is dropped, so the dashboard stops reacting to draws and mouse input.
        /// </summary>
        public override void RemovedFromDocument(GH_Document document)
        {

            base.RemovedFromDocument(document);
            if (Instances.ActiveCanvas != null && Instances.ActiveCanvas.Document != null)
                Instances.ActiveCanvas.Document.UndoStateChanged -= Document_UndoStateChanged;
            if (dashboard != null)
            {
                dashboard.conduit.Enabled = false;
                if (dashboard.MouseCallback != null)
                {
                    dashboard.MouseCallback.Enabled = false;
                }
            }
            dashboard = null;
            DisplayPipeline.DrawForeground -= DrawForeground;
        }
        /// <summary>
        /// Every context change switches the dashboard off and re-attaches the undo handler. Only
        /// the Loaded context re-attaches DrawForeground and switches it back on.
        /// </summary>
        public override void DocumentContextChanged(GH_Document document, GH_DocumentContext context)
        {
            //dont reset if no doc
            if (Rhino.RhinoDoc.ActiveDoc != null)
            {
                if (dashboard != null)
                {
                    dashboard.conduit.Enabled = false;
                    dashboard.Enabled = false;
                    DisplayPipeline.DrawForeground -= DrawForeground;
                    if (Instances.ActiveCanvas.Document != null)
                    {
                        Instances.ActiveCanvas.Document.UndoStateChanged -= Document_UndoStateChanged;
                        Instances.ActiveCanvas.Document.UndoStateChanged += Document_UndoStateChanged;
                    }
                    if (context == GH_DocumentContext.Loaded)
                    {
                        DisplayPipeline.DrawForeground += DrawForeground;
                        dashboard.conduit.Enabled = true;
                        dashboard.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Hiding, unhiding or locking through undo/redo changes Hidden/Locked without a solve.
        /// This handler applies that to the overlay, kept off while _Enable is false or there are
        /// no items, and redraws only when the enabled state flipped.
        /// </summary>
        private void Document_UndoStateChanged(object sender, GH_DocUndoEventArgs e)
        {
            if (dashboard != null && enable && items.Count > 0 && !Hidden && !Locked)
            {
                bool wasEnabled = dashboard.Enabled;
                dashboard.Enabled = true;

                dashboard.MouseCallback.Enabled = true;
                dashboard.conduit.Enabled = true;
                if (!wasEnabled)
                {
                    Instances.ActiveCanvas.Refresh();
                    Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.Redraw();
                }
            }
            else if (dashboard != null)
            {
                var wasEnabled = dashboard.Enabled;
                dashboard.MouseCallback.Enabled = false;
                dashboard.Enabled = false;
                dashboard.conduit.Enabled = false;

                if (wasEnabled)
                {
                    // The disabling branch runs its redraw through InvokeOnUiThread, while the
                    // enabling branch above redraws directly.
                    Rhino.RhinoApp.InvokeOnUiThread(() =>
                    {
                        Instances.ActiveCanvas.Refresh();
                        Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.Redraw();
                    });
                }
            }
        }

        public override void AppendAdditionalMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            // > Set anchor point on screen
            var setAnchorItem = Menu_AppendItem(menu, "> Set anchor point on screen", (s, e) => QueryPoint(s, e));
            setAnchorItem.Image = Icons.Place;
            // Reset is offered only while an anchor override exists.
            if (anchorOverride != null)
            {
                Menu_AppendItem(menu, "- Reset anchor", (s, e) => ResetPoint(s, e), anchorOverride != null);
            }

            // Offered only when another visible, unlocked dashboard component is on the canvas.
            if (HasOtherDashboards())
            {
                Menu_AppendItem(menu, "Hide all other dashboards", (s, e) => TurnOffOtherDashboards(s, e))
                    .ToolTipText = "selects and hides all other dashboard items on your canvas";
            }

            if (Setup.Config.IsLINK())
            {
                // The selected index is the logo value minus one, clamped at zero.
                menu.Items.Add(new ToolStripComboBox("Show Logo:", new string[] { "None", "White", "Black" }, OnLogoChange, Math.Max(0, ((int)LogoDisplay - 1))));
            }

            var item = new ToolStripComboBox("Draw Channel:", new string[] { "Auto(Default)", "Overlay", "Foreground" }, OnOverlayChange, (int)DrawChannel);
            menu.Items.Add(item);
            item.ToolTipText = "The overlay colors might correct (sometimes) the colors to have a better fit between 3d and 2d. It might differ based on your view settings which is better!";


            System.Windows.Forms.ToolStripMenuItem exportData = new System.Windows.Forms.ToolStripMenuItem("Export Data...");
            exportData.ToolTipText = "Export for CSV, Json, XML etc";
            exportData.Click += (s, ev) =>
            {
                // Exports the items from the last solve.
                DashboardExport.ExportDashboardItemDialog(items);
            };
            exportData.Image = Icons.Save;
            menu.Items.Add(exportData);
            base.AppendAdditionalMenuItems(menu);
        }

        /// <summary>
        /// Auto sets UseOverlayChannel to null, and the next solve recomputes it. Each branch
        /// redraws only when the value actually changes; for example, choosing Foreground (index 2)
        /// while it is null treats null as true, sets false and redraws.
        /// </summary>
        public void OnOverlayChange(int index)
        {
            DrawChannel = (Dashboard.DrawChannel)index;
            if (index == 0)
            {
                if (dashboard.UseOverlayChannel != null)
                {
                    dashboard.UseOverlayChannel = null;
                    Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
                }
            }
            else if (index == 1)
            {
                if (!(dashboard.UseOverlayChannel ?? false))
                {
                    dashboard.UseOverlayChannel = true;
                    Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
                }
            }
            else
            {
                if (dashboard.UseOverlayChannel ?? true)
                {
                    dashboard.UseOverlayChannel = false;
                    Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
                }
            }
        }

        public void OnLogoChange(int index)
        {
            // For example, combo index 0 ("None") stores enum value 1. The dashboard may still be
            // null here, but the views are redrawn regardless.
            LogoDisplay = (Dashboard.LogoDisplay)(index + 1);
            if (dashboard != null)
                dashboard.Logo = LogoDisplay;
            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
        }

        public bool HasOtherDashboards()
        {
            // Counts only other instances of this component that are neither locked nor hidden.
            return Instances.ActiveCanvas.Document.Objects.OfType<GH_Dashboard_Show>().Where(o => !o.Locked && !o.Hidden).Where(o => o != this).Any();
        }

        public void TurnOffOtherDashboards(object sender, EventArgs e)
        {

            // Everything is deselected first, so afterwards exactly the dashboards just hidden
            // remain selected.
            foreach (var item in Instances.ActiveCanvas.Document.Objects)
            {
                item.Attributes.Selected = false;
            }
            foreach (var item in Instances.ActiveCanvas.Document.Objects.OfType<GH_Dashboard_Show>().Where(o => !o.Locked && !o.Hidden).Where(o => o != this))
            {

                item.Hidden = true;
                item.Attributes.Selected = true;
            }
            Instances.ActiveCanvas.Refresh();
            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
        }

        /// <summary>
        /// Falls back to the last properties' X/Y, which may hold an _X/_Y input value written
        /// during the solve, or to the default anchor when no properties exist yet.
        /// </summary>
        void ResetPoint(object sender, EventArgs e)
        {
            anchorOverride = null;
            dashboard.X = dashboardProperties?.X ?? Dashboard.DefaultAnchor.X;
            dashboard.Y = dashboardProperties?.Y ?? Dashboard.DefaultAnchor.Y;
            SetMessage();
        }

        void QueryPoint(object sender, EventArgs e)
        {
            // The override is stored only when SetAnchor reports success; the message is refreshed
            // either way.
            if (dashboard.SetAnchor())
                anchorOverride = new Point(dashboard.X, dashboard.Y);
            SetMessage();
        }

        protected override void BeforeSolveInstance()
        {
            // Removing first keeps a single DrawForeground subscription across solves.
            DisplayPipeline.DrawForeground -= DrawForeground;
            DisplayPipeline.DrawForeground += DrawForeground;

        }
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetBoolean("OverrideAnchor", anchorOverride != null);
            // X and Y are always written, as zero when there is no override; the OverrideAnchor
            // flag tells Read whether to use them.
            writer.SetInt32("OverrideAnchorX", anchorOverride == null ? 0 : anchorOverride.Value.X);
            writer.SetInt32("OverrideAnchorY", anchorOverride == null ? 0 : anchorOverride.Value.Y);
            writer.SetInt32("Logo", (int)this.LogoDisplay);
            writer.SetInt32("_DrawChannel", (int)this.DrawChannel);
            return base.Write(writer);
        }
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            bool isOverride = false;
            reader.TryGetBoolean("OverrideAnchor", ref isOverride);
            if (isOverride)
            {
                int x = 0;
                int y = 0;
                reader.TryGetInt32("OverrideAnchorX", ref x);
                reader.TryGetInt32("OverrideAnchorY", ref y);
                anchorOverride = new Point(x, y);
            }
            else
            {
                anchorOverride = null;
            }
            int logoCode = 0;
            // Logo and draw channel are overwritten only when their keys are present; otherwise
            // the field initial values stay.
            if (reader.TryGetInt32("Logo", ref logoCode))
            {
                this.LogoDisplay = (Dashboard.LogoDisplay)logoCode;
            }
            int drawModeCode = 0;
            if (reader.TryGetInt32("_DrawChannel", ref drawModeCode))
            {
                this.DrawChannel = (Dashboard.DrawChannel)drawModeCode;
            }
            return base.Read(reader);
        }
        #region Params
        /// <summary>
        /// Inputs start as Items, _Properties and _Enable. _X can be inserted at index 2 when there
        /// are three inputs, and _Y at index 3 when there are four, both before _Enable.
        /// </summary>
        public bool CanInsertParameter(GH_ParameterSide side, int index) => side == GH_ParameterSide.Input && (index == 2 && Params.Input.Count == 3 || index == 3 && Params.Input.Count == 4);
        /// <summary>
        /// Only inputs between _Properties and the last input (_Enable) can be removed, i.e. the
        /// inserted _X or _Y.
        /// </summary>
        public bool CanRemoveParameter(GH_ParameterSide side, int index) => side == GH_ParameterSide.Input && index > 1 && index < Params.Input.Count - 1;
        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            var param = new Param_Integer()
            {
                Access = GH_ParamAccess.item,
                Name = Params.Input.Count == 3 ? "_X" : "_Y",
                NickName = Params.Input.Count == 3 ? "_X" : "_Y",
                MutableNickName = false,
                Optional = true,
            };
            // Seeds default anchors of 20 for _X and 40 for _Y as persistent data.
            param.SetPersistentData(Params.Input.Count == 3 ? new GH_Integer(20) : new GH_Integer(40));
            return param;
        }
        public bool DestroyParameter(GH_ParameterSide side, int index) => true;
        public void VariableParameterMaintenance() { }

        #endregion
        #region Public Properties
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Icons.DashboardShow;
            }
        }
        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("1337ac6e-45a3-44b8-a998-1a23d50dfe0e"); }
        }
        #endregion
    }
}
