/*
 * Builds one dashboard item per solve from nineteen optional inputs and outputs it, ready to be
 * wired into another instance's sub-item input to form a nested tree. Unset inputs are detected
 * through sentinel defaults: a value of -1337, an all-zero colour and a mesh transparency of -1,
 * each replaced by inherited data or a fallback. When an inherited item is supplied, the item is
 * rebuilt from it with this component's inputs laid over it. Items produced during the current
 * solution collect in allItems, which the "Export Data..." menu entry hands to the exporter. Sub
 * items are checked for repeats across the whole nested tree before they are attached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Zalbedex.Dashboards;
using Zalbedex.Helpers.Basic;
using Zalbedex.Resources;

namespace Zalbedex.Components._6_Dashboard
{
    public class GH_Dashboard_ConstructItem : Grasshopper_ZalbedexTemplate
    {
        public override GH_Exposure Exposure => getExposure(GH_Exposure.primary);
        
        /// <summary>
        /// Fallback bar colour, taken from ColorHelper once when the instance is added to a
        /// document and reused on every run whose colour input is unset.
        /// </summary>
        private Color defaultColor;
        /// <summary>
        /// Items output during the current solution; cleared on the first run and read by the
        /// export menu entry.
        /// </summary>
        private List<DashboardItem> allItems = new List<DashboardItem>();

        public GH_Dashboard_ConstructItem() : base("Dashboard Item", "Dashboard Item",
            "Constructs a Dashboard Item. Can be nested. Copy the component if you wish another default color", "LINK Dashboards",
            ColorScheme.linkEP, LinkPhase.Release)
        {
            PathToExample = @"\\fileserver.example\Shared\Dashboards";
            PathToGif = @"\\fileserver.example\Shared\Dashboards\Dashboard3.gif";
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "Name", "Name, this is the text that will be displayed.", GH_ParamAccess.item, "");
            pManager.AddTextParameter("_Description", "Description", "Description, this text will be displayed on mouse over", GH_ParamAccess.item, "");
            // The -1337 default marks the value as not supplied; SolveInstance swaps it for the
            // inherited value or for 0.
            pManager.AddNumberParameter("Value", "Value", "Value", GH_ParamAccess.item, -1337);
            pManager.AddNumberParameter("_MinValue", "_MinValue", "MinValue, default is 0", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("_MaxValue", "_MaxValue", "MaxValue, default is 100", GH_ParamAccess.item, 100);
            // Color.Empty here is recognised in SolveInstance as unset and replaced by
            // defaultColor.
            pManager.AddColourParameter("_Color", "_Color", "Color. Alpha is used.", GH_ParamAccess.item, Color.Empty);
            pManager.AddColourParameter("_TextColor", "_TextColor", "TextColor. Alpha is not used.", GH_ParamAccess.item);
            pManager.AddParameter(new GH_DashboardItemParam(), "_Sub items", "_Sub items", "Sub items, input items here to nest them into the collapsable structure.", GH_ParamAccess.list);
            pManager.AddBooleanParameter("_Show sub", "_Show sub", "Determines whether to collabse the subtargets by default", GH_ParamAccess.item, true);
            pManager.AddGenericParameter("_Targets", "_Targets", "Targets", GH_ParamAccess.list);
            pManager.AddTextParameter("_units", "_units", "units to show on mouse over etc", GH_ParamAccess.item, "");
            pManager.AddTextParameter("_preUnits", "_preUnits", "item to show before units, on mouse over etc\nCould be 'area' so the output became:\n'building 1    area: 4m2'", GH_ParamAccess.item, "");
            pManager.AddIntegerParameter("_decimals", "_decimals", "accuracy in decimals.  type 3 for 0.000, and -4 for 10000", GH_ParamAccess.item, 1);
            pManager.AddBooleanParameter("_showValues", "_showValues", "Append \"155m2\" to the name to show values", GH_ParamAccess.item, false);
            pManager.AddGenericParameter("_Inherit Item", "_Inherit item", "Use this to input a dashboard item from simulations.\nWe will use default values from the inherited item and overrule with values from this component.", GH_ParamAccess.item);
            // -1 means no transparency override and is turned into null before the item is built.
            pManager.AddNumberParameter("_Mesh Transparency", "_Mesh Transparency", "Input [0 - 1] transparency override for the preview mesh.", GH_ParamAccess.item, -1);
            pManager.AddIntegerParameter("_Show Child Geometries", "_Show Child Geometries", "On mouse over, automatically also show the geometries of nested items? Default is 0 (false). Input 2 for 2 levels, 3 for 3 levels of nesting..", GH_ParamAccess.item, 0);
            pManager.AddGeometryParameter("_Associated Geo", "_Geo", "associated geometry to highlight/select when mouse over.\nA colored mesh will show vertex colors.\nOther meshes will inherit color from component\nIf you like you can apply vertex alphas to control transparency. Otherwise use the mesh transparency input to override all vertex alphas.\nMeshes with no colorvertices will be shown with edges and meshes with colorvertices will be shown without edges.\n(This might be subject to change in an update)", GH_ParamAccess.list);
            pManager.AddBooleanParameter("_pinPreview", "_pinPreview", "pin the preview to the active 3d viewport", GH_ParamAccess.item, false);
            // Every input is optional, so the component solves with any subset wired and falls
            // back to the defaults above.
            for (int i = 0; i < pManager.ParamCount; i++)
            {
                pManager[i].Optional = true;
            }
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("DashboardItem", "DashboardItem", "DashboardItem", GH_ParamAccess.item);
        }

        public override void AddedToDocument(GH_Document document)
        {
            // Chosen here rather than in the constructor, so each instance gets its own colour
            // from the helper when it enters a document.
            defaultColor = ColorHelper.GetNextColor();
            base.AddedToDocument(document);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // RunCount is 1 on the first iteration of a solution, so the collection restarts there
            // and then grows by one item per iteration.
            if (RunCount == 1)
            {
                allItems.Clear();
            }
            // 0 - Name
            string name = string.Empty;
            DA.GetData(0, ref name);

            // 1 - Description
            string description = string.Empty;
            DA.GetData(1, ref description);
            if (string.IsNullOrEmpty(description))
            {
                description = "";
            }

            // 2 - Value
            double value = 0;
            DA.GetData(2, ref value);

            // 3 - MinValue
            double minValue = 0;
            DA.GetData(3, ref minValue);

            // 4 - MaxValue
            double maxValue = 0;
            DA.GetData(4, ref maxValue);

            // 5 - Color
            Color color = Color.Empty;
            DA.GetData(5, ref color);
            // An all-zero ARGB colour, such as the Color.Empty default, has the name "0"; it is
            // treated as unset and the instance's default colour is used.
            if (color.Name == "0")
            {
                color = defaultColor;
            }

            // 6 - TextColor
            Color textColor = Color.White;
            DA.GetData(6, ref textColor);

            List<DashboardItem> subTargets = new List<DashboardItem>();
            DA.GetDataList(7, subTargets);
            // guard collects every sub item and all of its descendants; a failed Add means the
            // same object is reachable twice in the new tree, for example one item wired into the
            // list twice, or wired both directly and inside another sub item.
            var guard = new HashSet<DashboardItem>();
            var existingItemNames = new List<string>();
            foreach (var subTarget in subTargets.Where(c => c != null))
            {
                if (!guard.Add(subTarget))
                {
                    // The Parent shown is whatever the item was attached to before this run
                    // reassigns it further down.
                    existingItemNames.Add($"{subTarget.Parent?.Name} -> {subTarget.Name}");
                }

                foreach (var descendant in subTarget.GetAll())
                {
                    if (descendant == null) continue;
                    if (!guard.Add(descendant))
                    {
                        existingItemNames.Add($"{subTarget.Parent?.Name} -> {subTarget.Name}-> {descendant.Name}");
                    }
                }
            }
            if (existingItemNames.Count > 0)
            {
                // Only the first ten repeats are named; the item is still built and every non-null
                // sub item, repeated or not, is attached.
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Items:\n- \"{String.Join("\"\n- \"", existingItemNames.Take(10))}\"\nAlready exists in the table. It seems that you added the same item twice.\nThis can cause trouble in summing numbers and also the mouse-over part of the dashboard.");
            }
            // Null entries from the list input are dropped so Children and the Parent loop never
            // see null.
            subTargets = subTargets.Where(c => c != null).ToList();

            // 8 - Show sub
            bool showChildren = false;
            DA.GetData(8, ref showChildren);

            // 9 - Targets
            List<DashboardTarget> targets = new List<DashboardTarget>();
            DA.GetDataList(9, targets);

            // 10 - units
            string units = string.Empty;
            DA.GetData(10, ref units);

            // 11 - preUnits
            string preUnits = string.Empty;
            DA.GetData(11, ref preUnits);

            int digits = 1;
            DA.GetData(12, ref digits);

            bool show = false;
            DA.GetData(13, ref show);

            DashboardItem inherit = null;
            DA.GetData<DashboardItem>(14, ref inherit);

            // Without an inherited item a name is required; if it is missing the run returns
            // without setting the output or adding to allItems, after warning about the name and,
            // when it is also unset, the value.
            if (inherit == null && string.IsNullOrEmpty(name))
            {
                if (string.IsNullOrEmpty(name)) this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input Parameter Name failed to collect data");
                if (value == -1337) this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input Parameter Value failed to collect data");
                if (string.IsNullOrEmpty(name) || value == -1337) return;
            }

            // Value resolution: an explicit input wins, otherwise the inherited value, otherwise
            // 0. With no value wired and an inherited Value of 12 the result is 12; with no
            // inherited item it is 0.
            if (inherit != null && value == -1337)
            {
                value = inherit.Value;
            }

            if (value == -1337)
            {
                value = 0;
            }

            // -1, the input default, means no override and becomes null; any other number is
            // passed through unchanged.
            double? meshTransparency = -1;
            DA.GetData<double?>(15, ref meshTransparency);
            if (meshTransparency != null)
            {
                if (meshTransparency == -1) meshTransparency = null;
            }

            var previewDepth = GhDataAccessHelper.Fetch<int>(DA, this, 16);

            List<IGH_GeometricGoo> associatedGeometry = new List<IGH_GeometricGoo>();
            DA.GetDataList(17, associatedGeometry);

            bool pinPreview = false;
            DA.GetData(18, ref pinPreview);
            // The reference IDs of the non-null associated geometries are kept next to the
            // geometry list itself.
            var rhinoGuids = associatedGeometry
                .Where(g => g != null)
                .Select(g => g.ReferenceID)
                .ToList();
            // The base item is built from this component's inputs; the initializer then sets
            // Units, Digits and the remaining display options from the inputs.
            var item = new DashboardItem(
                    name, description, minValue,
                    maxValue, value,
                    isVisible: true,
                    barColor: color,
                    textColor: textColor,
                    decimals: 0,
                    units: "",
                    positionOnPanorama: null,
                    parent: null,
                    showOnRegularTarget: true,
                    rightClickEvents: null,
                    subTransparency: meshTransparency,
                    highlightMesh: associatedGeometry)
            {
                Targets = targets,
                ShowChildren = showChildren,
                Units = units,
                PreUnits = preUnits,
                Digits = digits,
                RhinoGuids = rhinoGuids,
                Component = this,
                ShowValueInName = show,
                PreviewNestedGeometriesDepth = previewDepth,
                PinnedPreview = pinPreview
            };

            // With an inherited item the item just built is replaced by one derived from inherit
            // and this component's values; how each field is merged is decided inside FromAnother.
            if (inherit != null)
            {
                item = DashboardItem.FromAnother(
                    inherit,
                    name, description, minValue, maxValue, value,
                    null, color, textColor, 0, null, associatedGeometry,
                    rhinoGuids, true, meshTransparency,
                    null, null, null,
                    preUnits, units);
                // An empty targets input leaves the derived item's targets in place instead of
                // clearing them.
                if (targets.Count > 0) item.Targets = targets;

                // Set after FromAnother so the item reports this component, its value-in-name
                // choice and its preview depth.
                item.Component = this;
                item.ShowValueInName = show;
                item.PreviewNestedGeometriesDepth = previewDepth;
            }

            // Sub items are appended to Children and each one's Parent is pointed at the new item,
            // linking the tree in both directions.
            item.Children.AddRange(subTargets);
            foreach (var child in subTargets)
            {
                child.Parent = item;
            }

            DA.SetData(0, item);

            // Added only after the output is set, so the export list holds the items that reached
            // the output in this solution.
            allItems.Add(item);
            
            // On later iterations the message shows the count so far, e.g. "3 items" after the
            // third; a single run shows name, formatted value and units.
            if (RunCount > 1)
                Message = $"{RunCount} items";
            else
                Message = $"{item.Name}: {item.ValueFormatted} {item.Units}";
        }

        protected override Bitmap Icon => Icons.DashboardItem;

        public override Guid ComponentGuid => new Guid("1337abc6-fff8-ab31-89cc-2235ef20359c");

        public override void AppendAdditionalMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            System.Windows.Forms.ToolStripMenuItem item = new System.Windows.Forms.ToolStripMenuItem("Export Data...");
            // The lambda reads allItems at click time, so the export uses whatever the latest
            // solution collected.
            item.Click += (s, ev) => DashboardExport.ExportDashboardItemDialog(allItems);
            item.Image = Icons.Save;
            menu.Items.Add(item);
            base.AppendAdditionalMenuItems(menu);
        }
    }
}
