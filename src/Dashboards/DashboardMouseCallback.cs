/*
 * Handles Rhino viewport mouse events for a Dashboard drawn in the viewport. Mouse moves recompute
 * which item or target is highlighted and redraw only when that highlight changes. Clicks inside
 * the dashboard are cancelled so Rhino ignores them: a left click toggles an item's pinned
 * preview, and a right click opens a context menu built from the current item state. Menu handlers
 * act on the dashboard's selected or highlighted item at click time, then redraw either all views
 * or only the active view, depending on ShowAllViewPorts. Logo and draw-channel choices are
 * written to the dashboard and copied onto an attached GH_Dashboard_Show component when there is
 * one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Zalbedex.Components._6_Dashboard;
using Zalbedex.Setup;
using Rhino;
using Rhino.UI;

//https://developer.rhino3d.com/api/RhinoCommon/html/T_Rhino_UI_MouseCallback.htm

namespace Zalbedex.Dashboards
{

    /// <summary>
    /// Hooks into RhinoCommon's MouseCallback, which delivers events only while Enabled is true.
    /// The class switches itself off when it has no dashboard or when its component is locked or
    /// hidden.
    /// </summary>
    public class DashboardMouseCallback : MouseCallback
    {
        /// <summary>
        /// Cached document; the parameterless constructor leaves it null and Doc fills it lazily on
        /// first use.
        /// </summary>
        private RhinoDoc doc;
        /// <summary>
        /// Last pointer position in viewport client coordinates, written on every move and mouse
        /// down and used for all hit tests.
        /// </summary>
        public Point Point { get; set; }
        /// <summary>
        /// Optional Grasshopper component tied to the dashboard; when set, its Locked and Hidden
        /// flags gate mouse handling and it receives logo and draw-channel changes.
        /// </summary>
        public IGH_Component Component { get; set; }
        public string HoverViewportName { get; set; }
        public Dashboard Dashboard { get; set; }
        /// <summary>
        /// Returns the cached document, taking RhinoDoc.ActiveDoc on first use and keeping it
        /// afterwards, so a later switch of the active document is not followed.
        /// </summary>
        private RhinoDoc Doc => doc ?? (doc = RhinoDoc.ActiveDoc);

        /// <summary>
        /// Enables the callback at once; Dashboard must be assigned before the first move, or
        /// OnMouseMove turns the callback off again.
        /// </summary>
        public DashboardMouseCallback()
        {
            Enabled = true;
        }
        /// <summary>
        /// Captures the active document and the dashboard when the callback is created.
        /// </summary>
        public DashboardMouseCallback( Dashboard dashboard)
        {
            doc = RhinoDoc.ActiveDoc;
            Dashboard = dashboard;
        }

        /// <summary>
        /// Set when the mouse enters a view and cleared by the next mouse down, which first forces
        /// one redraw of all views.
        /// </summary>
        private bool _changedViewport;

        /// <summary>
        /// Records the hovered viewport's name and flags the viewport change for OnMouseDown.
        /// </summary>
        protected override void OnMouseEnter(MouseCallbackEventArgs e)
        {
            if (e.View != null && e.View.ActiveViewport != null)
                HoverViewportName = e.View.ActiveViewport.Name;
            _changedViewport = true;
        }

        protected override void OnMouseMove(MouseCallbackEventArgs e)
        {

            // With no dashboard there is nothing to hit-test, so the callback turns itself off and
            // stays off until something sets Enabled again.
            if (Dashboard == null)
            {
                Enabled = false;
                return;
            }
            if (Component != null)
            {
                // A locked or hidden component means the dashboard should not react, so event
                // handling stops here as well.
                if (Component.Locked || Component.Hidden)
                {
                    Enabled = false;
                    return;
                }
            }
            Point = e.ViewportPoint;

            // The old highlight must be read before ResetHighlights clears it, so the new
            // highlight can be compared against it.
            DashboardItem previousItem = Dashboard.HighlightedItem; // determine if we need to change
            DashboardTarget previousTarget = Dashboard.HighlightedTarget;
            // Work is done when the pointer is inside the dashboard or something was highlighted
            // before, so leaving the dashboard still clears a stale highlight; otherwise nothing
            // is recomputed.
            if (Dashboard.IsMouseInside(Point.X, Point.Y) || previousItem != null || previousTarget != null)
            {
                Dashboard.ResetHighlights();
                Dashboard.UpdateHighlightedItem(Point.X, Point.Y);
                
                // This is a reference comparison: moving within the same item keeps both
                // references equal and skips the redraw.
                bool highlightChanged = Dashboard.HighlightedItem != previousItem || Dashboard.HighlightedTarget != previousTarget;

                if (highlightChanged)
                {
                    Doc.Views.Redraw();// only redraw when we have to

                }
                else if (Dashboard.HighlightedItem != null &&
                         Dashboard.HighlightedItem.ContainsPin(Point.X, Point.Y) &&
                         Dashboard.HighlightedItem.PinnedMouseOver)
                {
                    // When the pointer sits on the highlighted item's pin and PinnedMouseOver is
                    // set, every move redraws even though the highlight itself is unchanged.
                    Doc.Views.Redraw();
                }

            }
            else if (Dashboard.HighlightedItem != null)
            {
                Dashboard.ResetHighlights();
                if (Dashboard.ShowAllViewPorts || Dashboard.HighlightedItem.AssociatedGeometry?.Count > 0)
                    Doc.Views.Redraw();
                else
                    Doc.Views.ActiveView.Redraw();
            }
            else if (Dashboard.wasHighlighted)
                Doc.Views.Redraw();
            // The base handler runs on every path that did not disable the callback.
            base.OnMouseMove(e);
        }

        //NOTE: Cancel determines whether we ignore the events

        protected override void OnMouseDown(MouseCallbackEventArgs e)
        {

            // Stores the click position used by the hit test below.
            Point = e.ViewportPoint;
            if (_changedViewport)
            {
                // The first click after entering a viewport redraws all views once, then clears
                // the flag.
                Doc.Views.Redraw();
                _changedViewport = false;
            }

            if (Dashboard != null)
            {

                // A click counts only when it lands inside the dashboard while an item is
                // highlighted; any other click passes through to Rhino.
                if (Dashboard.IsMouseInside(Point.X, Point.Y) && Dashboard.HighlightedItem != null)
                {



                    // Setting Cancel keeps Rhino from also acting on this click, for both left and
                    // right buttons.
                    e.Cancel = true;

                    //left click

                    if (e.MouseButton == MouseButton.Left)
                    {
                        if (Dashboard.HighlightedItem != null &&
                            Dashboard.HighlightedItem.PinnedMouseOver)
                        {
                            // A left click on a pin flips that item's pinned preview; a left click
                            // elsewhere on the item changes nothing but is still cancelled.
                            Dashboard.HighlightedItem.PinnedPreview = !Dashboard.HighlightedItem.PinnedPreview;

                        }

                    }
                    //right click
                    else if (e.MouseButton == MouseButton.Right)
                    {
                        // The menu is rebuilt on every right click, so each entry reflects the
                        // item state at that moment.
                        var cm = new ContextMenuStrip();
                        DashboardItem dbRoot = Dashboard?.Items.FirstOrDefault();
                        // The logo and draw-channel submenus appear only when Config.IsLINK()
                        // holds and the selected item is the first entry of Dashboard.Items.
                        if (Config.IsLINK() && dbRoot is not null && (Dashboard.SelectedItem is not null && Dashboard.SelectedItem == dbRoot))
                        {
                            var logoMenu = new ToolStripMenuItem("Logo...")
                            {
                                ToolTipText = "Logo"

                            };
                            
                            // None is ticked for any logo value ordered at or below None, not just
                            // for a value equal to it.
                            var none = new ToolStripMenuItem("None") { Checked = Dashboard.Logo <= Dashboard.LogoDisplay.None };
                            none.Click += (s, ev) => { SetLogo(Dashboard.LogoDisplay.None); };
                            
                            var white = new ToolStripMenuItem("White") { Checked = Dashboard.Logo == Dashboard.LogoDisplay.White };
                            white.Click += (s, ev) => { SetLogo(Dashboard.LogoDisplay.White); };
                            
                            var black = new ToolStripMenuItem("Black") {Checked = Dashboard.Logo == Dashboard.LogoDisplay.Black};
                            black.Click += (s, ev) => { SetLogo(Dashboard.LogoDisplay.Black); };
                            
                            
                            logoMenu.DropDownItems.AddRange(
                                new ToolStripDropDownItem[]
                                {
                                    none,
                                    white,
                                    black
                                });


                            logoMenu.ToolTipText = "Logo";
                            cm.Items.Add(logoMenu);
                            
                            var drawChannelMenu = new ToolStripMenuItem("DrawChannel...")

                            {
                                ToolTipText = "Sometimes colors are tweaked a bit. if your legend looks off, you might try changing this"

                            };

                            // UseOverlayChannel has three states: null means Auto, true means
                            // Overlay and false means Foreground, and the ticks follow that
                            // mapping.
                            var auto = new ToolStripMenuItem("Auto (Default)")
                            {
                                Checked = Dashboard.UseOverlayChannel is null,

                                ToolTipText = "Tries to guess if there are any false color meshes in your associated geometry"

                            };
                            auto.Click += (s, ev) => { SetOverlay(Dashboard.DrawChannel.Auto); };

                            // Null counts as false for Overlay's tick and as true inside
                            // Foreground's negated check, so exactly one of the three entries is
                            // ticked for each state.
                            var overlay = new ToolStripMenuItem("Overlay") { Checked = Dashboard.UseOverlayChannel ?? false };
                            overlay.Click += (s, ev) => { SetOverlay(Dashboard.DrawChannel.Overlay); };

                            var foreground = new ToolStripMenuItem("Foreground") { Checked = !(Dashboard.UseOverlayChannel ?? true) };
                            foreground.Click += (s, ev) => { SetOverlay(Dashboard.DrawChannel.Foreground); };
                           
                            
                            drawChannelMenu.DropDownItems.AddRange(
                                new ToolStripDropDownItem[]
                                {
                                    auto,
                                    overlay,
                                    foreground
                                });
                            cm.Items.Add(drawChannelMenu);

                        }
                        // Hide is offered only when a component is attached, since hiding works
                        // through that component.
                        if (Component != null)
                        {
                            var hideItem = new ToolStripMenuItem("Hide entire dashboard")
                            {
                                ToolTipText = "Hides the relevant grasshopper component"
                            };
                            hideItem.Click += menuHideGH_OnClick;
                            cm.Items.Add(hideItem);
                            cm.Items.Add(new ToolStripSeparator());
                        }

                        // Pin all appears only when the selected item has children and some item
                        // from GetAll(true) has associated geometry but is not yet pinned.
                        if (Dashboard.SelectedItem.Children.Count > 0)
                            if (Dashboard.SelectedItem.GetAll(true).Any(i =>
                                    i.AssociatedGeometry != null && i.AssociatedGeometry.Count > 0 &&
                                    !i.PinnedPreview))
                            {
                                var pinAll = new ToolStripMenuItem("Turn on all nested pinning");
                                pinAll.Image = Resources.Icons.Unpin;
                                pinAll.Click += menuPinAllNested_OnClick;
                                cm.Items.Add(pinAll);
                            }

                        // Unpin all appears when the selected item has children and HasNestedPins
                        // reports a pin below it.
                        if (Dashboard.SelectedItem.Children.Count > 0 &&
                            Dashboard.SelectedItem.HasNestedPins())
                        {
                            var unpinAll = new ToolStripMenuItem("Turn off all nested pinning");
                            unpinAll.Image = Resources.Icons.Pin;
                            unpinAll.Click += menuUnpinAllNested_OnClick;
                            cm.Items.Add(unpinAll);
                        }

                        // Zoom is offered when the selected item has Rhino ids or associated
                        // geometry, while its handler zooms on the highlighted item.
                        if ((Dashboard.SelectedItem.RhinoGuids != null &&
                             Dashboard.SelectedItem.RhinoGuids.Count > 0) ||
                            Dashboard.SelectedItem.AssociatedGeometry.Count > 0)

                        {
                            var zoomItem = new ToolStripMenuItem("Zoom in viewport");
                            zoomItem.Image = Resources.Icons.zoom;
                            zoomItem.Click += menuZoom_OnClick;

                            cm.Items.Add(zoomItem);
                        }

                        // Select and Bake check the highlighted item, which is the item their
                        // handlers act on.
                        if (Dashboard.HighlightedItem.RhinoGuids != null &&
                            Dashboard.HighlightedItem.RhinoGuids.Count > 0)
                        {
                            var selobj = new ToolStripMenuItem("Select Rhino objects");
                            selobj.Image = Resources.Icons.select;
                            selobj.Click += menuSelect_OnClick;

                            cm.Items.Add(selobj);
                        }

                        if (Dashboard.HighlightedItem.AssociatedGeometry.Count > 0)
                        {
                            var bake = new ToolStripMenuItem("Bake");
                            bake.Image = Resources.Icons.bake;
                            bake.Click += menuBake_OnClick;

                            cm.Items.Add(bake);
                        }

                        // Expand and collapse entries are collected in this submenu, which is
                        // added only if at least one entry ends up in it.
                        var expandMenu = new ToolStripMenuItem("Expand/Collapse...");
                        cm.Items.Add(new ToolStripSeparator());
                        if (Dashboard.SelectedItem.Children.Count > 0)
                        {

                            var expAllNest = new ToolStripMenuItem("Expand all nested");
                            expAllNest.Click += menuExpandAllNested_OnClick;
                            expandMenu.DropDownItems.Add(expAllNest);

                            var collAllNest = new ToolStripMenuItem("Collapse all nested");
                            collAllNest.Click += menuCollapseAllNested_OnClick;
                            expandMenu.DropDownItems.Add(collAllNest);
                               
                        }

                        // Per-child entries appear only while the selected item's children are
                        // shown, and a separator divides them from the nested entries when both
                        // are present.
                        if (Dashboard.SelectedItem.Children.Count > 0 &&
                            Dashboard.SelectedItem.ShowChildren)
                        {
                            if (expandMenu.DropDownItems.Count > 0)
                                expandMenu.DropDownItems.Add(new ToolStripSeparator());

                            var coll = new ToolStripMenuItem("Collapse children");
                            coll.Click += menuCollapseChildren_OnClick;
                            expandMenu.DropDownItems.Add(coll);

                            var expch = new ToolStripMenuItem("Expand children");
                            expch.Click += menuExpandChildren_OnClick;
                            expandMenu.DropDownItems.Add(expch);

                            var expchsib = new ToolStripMenuItem("Expand children of siblings")
                            {ToolTipText = "Was Cousins?"};
                            expchsib.Click += menuExpandChildrenOfSiblings_OnClick;
                            expandMenu.DropDownItems.Add(expchsib);


                        }

                        // Expand this and siblings is offered when any sibling from
                        // GetSiblings(false) has children that are currently hidden.
                        if (Dashboard.SelectedItem.GetSiblings(false).Any(di =>
                                !di.ShowChildren && di.Children is not null && di.Children.Count > 0))
                        {
                            if (expandMenu.DropDownItems.Count > 0)
                                expandMenu.DropDownItems.Add(new ToolStripSeparator());
                            var expsib = new ToolStripMenuItem("Expand this and siblings");
                            expsib.Click += menuExpandSiblings_OnClick;
                            expandMenu.DropDownItems.Add(expsib);
                        }


                        if (Dashboard.SelectedItem.GetSiblings(false).Any(di =>
                                di.ShowChildren && di.Children is not null && di.Children.Count > 0))
                        {
                            // A separator is added only if the last entry is not already one, so
                            // two separators never sit side by side.
                            if (expandMenu.DropDownItems.Count > 0 &&
                                expandMenu.DropDownItems[expandMenu.DropDownItems.Count - 1].GetType() !=
                                typeof(ToolStripSeparator))
                                expandMenu.DropDownItems.Add(new ToolStripSeparator());
                            var unexpsib = new ToolStripMenuItem("Collapse this and siblings");
                            unexpsib.Click += menuCollapseSiblings_OnClick;
                            expandMenu.DropDownItems.Add(unexpsib);
                        }

                        if (expandMenu.DropDownItems.Count > 0)
                            cm.Items.Add(expandMenu);

                        // Select in Grasshopper requires a component on the highlighted item.
                        if (Dashboard.HighlightedItem.Component != null)
                        {
                            var openGh = new ToolStripMenuItem("Select in Grasshopper");
                            openGh.Click += menuSelectGH_OnClick;
                                openGh.Image = Resources.Icons.Extend;
                         
                            cm.Items.Add(openGh);
                        }

                        cm.Items.Add(new ToolStripSeparator());
                        var saveObjs = new ToolStripMenuItem("Export data to file...");
                        saveObjs.Image = Resources.Icons.Save;
                        saveObjs.Click += menuExportObjects;
                        cm.Items.Add(saveObjs);

                        // Item-specific actions come from RightClickMenuItems. A key ending in _ON
                        // becomes a submenu named without the suffix, holding a True entry and,
                        // when a matching _OFF key exists, a False entry. For example, Grid_ON
                        // becomes Grid, and Grid_OFF is folded into it.
                        if (Dashboard.HighlightedItem.RightClickMenuItems != null &&
                            Dashboard.HighlightedItem.RightClickMenuItems.Count > 0)
                        {
                            cm.Items.Add(new ToolStripSeparator());
                            foreach (KeyValuePair<string, DashboardItem.RightClickEventHandler> item in Dashboard
                                         .HighlightedItem.RightClickMenuItems)
                            {
                                //Handle ON/OFF setting
                                if (item.Key.EndsWith("_ON"))
                                {
                                    // Strips the three-character _ON suffix, so Grid_ON, with 7
                                    // characters, gives Grid.
                                    string settingName = item.Key.Substring(0, item.Key.Length - 3);
                                    var currentDropDownItem = new ToolStripMenuItem(settingName);

                                    var trueMenuItem = new ToolStripMenuItem("True");
                                    trueMenuItem.Click += (s, ev) =>
                                    {
                                        // Dashboard.HighlightedItem is read when the entry is
                                        // clicked, not when the menu is built, so the event args
                                        // carry whatever item is highlighted at that moment.
                                        item.Value.Invoke(item.Value,
                                            new DashboardItem.DashboardItemEventArgs(Dashboard.HighlightedItem));
                                    };
                                    currentDropDownItem.DropDownItems.Add(trueMenuItem);

                                    // The False entry is added only when a key of the form
                                    // name_OFF exists; otherwise the submenu offers True alone.
                                    if (Dashboard.HighlightedItem.RightClickMenuItems.Any(i =>
                                            i.Key == settingName + "_OFF"))
                                    {
                                        var offEntry = Dashboard.HighlightedItem.RightClickMenuItems.First(i =>
                                            i.Key == settingName + "_OFF");
                                        var falseMenuItem = new ToolStripMenuItem("False");
                                        falseMenuItem.Click += (s, ev) =>
                                        {
                                            offEntry.Value.Invoke(offEntry.Value,
                                                new DashboardItem.DashboardItemEventArgs(Dashboard.HighlightedItem));
                                        };


                                        currentDropDownItem.DropDownItems.Add(falseMenuItem);
                                    }

                                    cm.Items.Add(currentDropDownItem);
                                }

                                else if (!item.Key.EndsWith("_OFF") ||
                                         !Dashboard.HighlightedItem.RightClickMenuItems.Keys.Contains(
                                             item.Key.Substring(0, item.Key.Length - 4) + "_ON"))
                                {
                                    // Plain keys become single entries. An _OFF key shows on its
                                    // own only when it has no name_ON partner; cutting 4
                                    // characters turns Grid_OFF, with 8 characters, into Grid
                                    // before that check.
                                    var dropDownItem = new ToolStripMenuItem(item.Key);
                                    dropDownItem.Click += (s, ev) =>
                                    {
                                        item.Value.Invoke(item.Value,
                                            new DashboardItem.DashboardItemEventArgs(Dashboard.HighlightedItem));
                                    };
                                    cm.Items.Add(dropDownItem);
                                }
                            }
                        }

                        // The menu position is converted from viewport to screen coordinates in the
                        // view that was clicked.
                        var vp = e.View.ActiveViewport;
                        // Converts the viewport client point to screen coordinates so the menu
                        // opens at the pointer.
                        cm.Show(vp.ClientToScreen(e.ViewportPoint));
                    }


                    // Every handled click redraws so the pin toggle shows; ShowAllViewPorts
                    // chooses between redrawing all views and only the active one.
                    if (Dashboard.ShowAllViewPorts)
                        Doc.Views.Redraw();
                    else
                        Doc.Views.ActiveView.Redraw();
                }
            }

            // The base handler still runs for cancelled clicks.
            base.OnMouseDown(e);

        }


        /// <summary>
        /// Selects the highlighted item's Rhino objects and redraws all views so the selection
        /// appears.
        /// </summary>
        public void menuSelect_OnClick(object sender, EventArgs e)
        {
            Dashboard.HighlightedItem?.SelectRhinoGeometries();
            Doc.Views.Redraw();

        }

        /// <summary>
        /// Zooms to the highlighted item's objects; no redraw is issued here.
        /// </summary>
        private void menuZoom_OnClick(object sender, EventArgs e)
        {
            Dashboard.HighlightedItem?.ZoomToRhinoGeometries();
        }

        /// <summary>
        /// Selects the highlighted item's component and refreshes the active Grasshopper canvas so
        /// the selection shows.
        /// </summary>
        private void menuSelectGH_OnClick(object sender, EventArgs e)
        {
            Dashboard.HighlightedItem?.SelectGrasshopperComponent();
            Grasshopper.Instances.ActiveCanvas.Refresh();
        }

        /// <summary>
        /// Hides the component and disables the dashboard, then refreshes the canvas and redraws
        /// only the active view.
        /// </summary>
        private void menuHideGH_OnClick(object sender, EventArgs e)
        {
            if (Component != null)
            {
                Component.Hidden = true;

                Dashboard.Enabled = false;
                    Grasshopper.Instances.ActiveCanvas.Refresh();
                Doc.Views.ActiveView.Redraw();
            }
        }

        /// <summary>
        /// Calls BakeRhinoGeometries on the highlighted item and redraws all views.
        /// </summary>
        private void menuBake_OnClick(object sender, EventArgs e)
        {
            Dashboard.HighlightedItem?.BakeRhinoGeometries();
            Doc.Views.Redraw();
        }


        /// <summary>
        /// The expand and collapse handlers act on the selected item and redraw under the same
        /// ShowAllViewPorts rule as clicks do.
        /// </summary>
        public void menuCollapseChildren_OnClick(object sender, EventArgs e)
        {
            Dashboard.SelectedItem?.CollapseChildren();
            if (Dashboard.ShowAllViewPorts)
                Doc.Views.Redraw();
            else
                Doc.Views.ActiveView.Redraw();
        }

        public void menuExpandAllNested_OnClick(object sender, EventArgs e)
        {
            Dashboard.SelectedItem?.ExpandAllNested();
            if (Dashboard.ShowAllViewPorts)
                Doc.Views.Redraw();
            else
                Doc.Views.ActiveView.Redraw();
        }
        /// <summary>
        /// Pin changes always redraw every view rather than following ShowAllViewPorts.
        /// </summary>
        public void menuPinAllNested_OnClick(object sender, EventArgs e)
        {
            Dashboard.SelectedItem?.PinAllNested();
            Doc.Views.Redraw();
        }
        public void menuUnpinAllNested_OnClick(object sender, EventArgs e)
        {
            Dashboard.SelectedItem?.UnpinAllNested();
            Doc.Views.Redraw();
        }

        public void menuCollapseAllNested_OnClick(object sender, EventArgs e)
        {
            Dashboard.SelectedItem?.CollapseAllNested();
            if (Dashboard.ShowAllViewPorts)
                Doc.Views.Redraw();
            else
                Doc.Views.ActiveView.Redraw();
        }

        public void menuExpandChildren_OnClick(object sender, EventArgs e)
        {
            Dashboard.SelectedItem?.ExpandChildren();
            if (Dashboard.ShowAllViewPorts)
                Doc.Views.Redraw();
            else
                Doc.Views.ActiveView.Redraw();
        }

        public void menuExpandChildrenOfSiblings_OnClick(object sender, EventArgs e)
        {
            Dashboard.SelectedItem?.ExpandChildrenOfSiblings();
            if (Dashboard.ShowAllViewPorts)
                Doc.Views.Redraw();
            else
                Doc.Views.ActiveView.Redraw();
        }

        public void menuExpandSiblings_OnClick(object sender, EventArgs e)
        {
            Dashboard.SelectedItem?.ExpandSiblings();
            if (Dashboard.ShowAllViewPorts)
                Doc.Views.Redraw();
            else
                Doc.Views.ActiveView.Redraw();
        }

        public void menuCollapseSiblings_OnClick(object sender, EventArgs e)
        {
            Dashboard.SelectedItem?.CollapseSiblings();
            if (Dashboard.ShowAllViewPorts)
                Doc.Views.Redraw();
            else
                Doc.Views.ActiveView.Redraw();
        }


        /// <summary>
        /// Opens the export dialog for the selected item and does nothing when no item is selected.
        /// </summary>
        public void menuExportObjects(object sender, EventArgs e)
        {
            if (Dashboard.SelectedItem != null)
            {
                DashboardExport.ExportDashboardItemDialog(Dashboard.SelectedItem);
            }
        }

        /// <summary>
        /// A double click inside the dashboard is cancelled and toggles whether the selected item's
        /// children are shown; double clicks outside it reach Rhino unchanged.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseCallbackEventArgs e)
        {
            if (Dashboard != null)
            {
                if (Dashboard.IsMouseInside(e.ViewportPoint.X, e.ViewportPoint.Y))
                {
                    e.Cancel = true;
                    if (Dashboard.SelectedItem != null)
                    {
                        Dashboard.SelectedItem.ShowChildren = !Dashboard.SelectedItem.ShowChildren;
                        if (Dashboard.ShowAllViewPorts)
                            Doc.Views.Redraw();
                        else
                            Doc.Views.ActiveView.Redraw();
                    }
                }
            }

            base.OnMouseDoubleClick(e);
        }


        /// <summary>
        /// Writes the logo to the dashboard and, when the component is a GH_Dashboard_Show, to its
        /// LogoDisplay as well, then redraws the active view.
        /// </summary>
        public void SetLogo(Dashboard.LogoDisplay logo)
        {
            Dashboard.Logo = logo;
            if (Component != null && Component is GH_Dashboard_Show gh)
                gh.LogoDisplay = logo;

            Doc.Views.ActiveView.Redraw();
        }

        /// <summary>
        /// Each case redraws all views only if the stored value actually changes, while the chosen
        /// channel is copied to a GH_Dashboard_Show component every time.
        /// </summary>
        public void SetOverlay(Dashboard.DrawChannel channel)
        {
            switch (channel)
            {
                case Dashboard.DrawChannel.Auto:
                    // Auto is stored as null.
                    if (Dashboard.UseOverlayChannel is not null)
                    {
                        Dashboard.UseOverlayChannel = null;
                        RhinoDoc.ActiveDoc.Views.Redraw();
                    }

                    break;
                case Dashboard.DrawChannel.Overlay:
                    if (Dashboard.UseOverlayChannel != true)
                    {
                        Dashboard.UseOverlayChannel = true;
                        RhinoDoc.ActiveDoc.Views.Redraw();
                    }

                    break;
                case Dashboard.DrawChannel.Foreground:
                    // Foreground is stored as false, so both null and true lead to a change and a
                    // redraw.
                    if (Dashboard.UseOverlayChannel is null || Dashboard.UseOverlayChannel != false)
                    {
                        Dashboard.UseOverlayChannel = false;
                        RhinoDoc.ActiveDoc.Views.Redraw();
                    }

                    break;
            }

            if (Component != null && Component is GH_Dashboard_Show gh)
                gh.DrawChannel = channel;
        }
    }
}
