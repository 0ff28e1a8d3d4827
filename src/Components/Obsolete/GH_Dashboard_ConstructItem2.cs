/*
 * Builds one dashboard item per solve from sixteen inputs, optionally laying those inputs over an
 * inherited item, and nests incoming sub-items under it. SolveInstance reads the inputs by index,
 * so their order must match the order RegisterInputParams adds them in. Sub-items and all their
 * descendants pass through a set that catches an item wired in more than once; this raises an
 * error but output is still produced. Each component instance picks its own fallback color when it
 * is added to a document. The result links back to this component and becomes the Parent of its
 * children.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Zalbedex.Dashboards;
using Zalbedex.Helpers.Basic;

namespace Zalbedex.Components.Obsolete
{
    [Obsolete]
    public class GH_Dashboard_ConstructItem2 : Grasshopper_ZalbedexTemplate
    {
        /// <summary>
        /// Fallback fill color for this instance. It is assigned in AddedToDocument and used
        /// whenever the Color input is left empty, so a copy of the component draws its own color.
        /// </summary>
        private Color defaultColor;
        /// <summary>
        /// Hidden exposure keeps the component off the toolbar, while existing definitions that
        /// contain it still load and solve.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        public GH_Dashboard_ConstructItem2() : base(
            "Dashboard Item",
            "Dashboard Item",
            "Constructs a Dashboard Item. Can be nested. Copy the component if you wish another default color",
            "LINK Dashboards",
            ColorScheme.linkEP,
            LinkPhase.Release)
        {
            PathToExample = @"\\fileserver.example\Sectors\02-Parametric Design\_04 IO Development\04 Grasshopper\05 Examples\Dashboards";
            PathToGif = @"\\fileserver.example\Sectors\02-Parametric Design\_04 IO Development\04 Grasshopper\05 Examples\Dashboards\Dashboard3.gif";
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            var ni = pManager.AddTextParameter("Name", "Name", "Name, this is the text that will be displayed.", GH_ParamAccess.item);
            pManager[ni].Optional = true;
            var nmi = pManager.AddTextParameter("_Description", "Description", "Description, this text will be displayed on mouse over", GH_ParamAccess.item, "");
            pManager[nmi].Optional = true;

            // -1337 marks "no value given". SolveInstance checks for it to report a missing value,
            // to take the inherited item's value, or to fall back to 0.
            var vi = pManager.AddNumberParameter("Value", "Value", "Value", GH_ParamAccess.item, -1337);
            pManager[vi].Optional = true;
            var mii = pManager.AddNumberParameter("_MinValue", "_MinValue", "MinValue, default is 0", GH_ParamAccess.item, 0);
            pManager[mii].Optional = true;
            var mai = pManager.AddNumberParameter("_MaxValue", "_MaxValue", "MaxValue, default is 100", GH_ParamAccess.item, 100);
            pManager[mai].Optional = true;
            // Color.Empty as the default lets SolveInstance tell an unset color from a chosen one
            // and substitute the instance's default color.
            var ci = pManager.AddColourParameter("_Color", "_Color", "Color. Alpha is used.", GH_ParamAccess.item, Color.Empty);
            pManager[ci].Optional = true;
            var tci = pManager.AddColourParameter("_TextColor", "_TextColor", "TextColor. Alpha is not used.", GH_ParamAccess.item);
            pManager[tci].Optional = true;

            var si = pManager.AddParameter(new GH_DashboardItemParam(), "_Sub items", "_Sub items", "Sub items, input items here to nest them into the collapsable structure.", GH_ParamAccess.list);
            pManager[si].Optional = true;
            var ssi = pManager.AddBooleanParameter("_Show sub", "_Show sub", "Determines whether to collabse the subtargets by default", GH_ParamAccess.item, true);
            pManager[ssi].Optional = true;
            var sti = pManager.AddGenericParameter("_Targets", "_Targets", "Targets", GH_ParamAccess.list);
            pManager[sti].Optional = true;
            var sui = pManager.AddTextParameter("_units", "_units", "units to show on mouse over etc", GH_ParamAccess.item, "");
            pManager[sui].Optional = true;
            var sdi = pManager.AddIntegerParameter("_decimals", "_decimals", "accuracy in decimals.  type 3 for 0.000, and -4 for 10000", GH_ParamAccess.item, 1);
            pManager[sdi].Optional = true;

            var svi = pManager.AddBooleanParameter("_showValues", "_showValues", "Append \"155m2\" to the name to show values", GH_ParamAccess.item, false);
            pManager[svi].Optional = true;

            var inheritIndex = pManager.AddGenericParameter("_Inherit Item", "_Inherit item", "Use this to input a dashboard item from simulations.\nWe will use default values from the inherited item and overrule with values from this component.", GH_ParamAccess.item);
            pManager[inheritIndex].Optional = true;


            // -1 is the "no override" default; SolveInstance turns it into null before building
            // the item.
            var ti = pManager.AddNumberParameter("_Mesh Transparency", "_Mesh Transparency", "Input [0 - 1] transparency override for the preview mesh.", GH_ParamAccess.item, -1);
            pManager[ti].Optional = true;

            pManager.AddGeometryParameter("_Associated Geo", "_Geo", "associated geometry to highlight/select when mouse over.\n" +
                "A colored mesh will show vertex colors.\nOther meshes will inherit color from component\nIf you like you can apply vertex alphas to control transparency. Otherwise use the mesh transparency input to override all vertex alphas.\nMeshes with no colorvertices will be shown with edges and meshes with colorvertices will be shown without edges.\n(This might be subject to change in an update)", GH_ParamAccess.list);
            
            // Marks every input optional, which also covers the geometry input that is not set
            // optional where it is added.
            for (int i = 0; i < pManager.ParamCount; i++)
            {
                pManager[i].Optional = true;
            }
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("DashboardItem", "DashboardItem", "DashboardItem", GH_ParamAccess.item);
        }
        /// <summary>
        /// Runs when the component is placed, pasted or copied, so each instance takes the next
        /// color from ColorHelper before the base registration.
        /// </summary>
        public override void AddedToDocument(GH_Document document)
        {
            defaultColor = ColorHelper.GetNextColor();
            base.AddedToDocument(document);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = string.Empty;
            DA.GetData(0, ref name);

            var description = string.Empty;
            DA.GetData(1, ref description);
            // A null description becomes "", so the item never receives null here.
            if (string.IsNullOrEmpty(description)) description = "";

            double value = 0;
            DA.GetData(2, ref value);

            double minValue = 0;
            DA.GetData(3, ref minValue);

            double maxValue = 0;
            DA.GetData(4, ref maxValue);

            var color = Color.Empty;
            DA.GetData(5, ref color);
            // An unset input keeps Color.Empty, whose Name reads "0", so that case switches to
            // this instance's defaultColor.
            if (color.Name == "0")
            {
                color = this.defaultColor;
            }

            // White applies only when GetData leaves textColor untouched: this input has no
            // default, so with nothing wired the item gets white text.
            var textColor = Color.White;
            DA.GetData(6, ref textColor);

            var subTargets = new List<DashboardItem>();
            DA.GetDataList(7, subTargets);
            // The set holds every sub-item and every descendant from GetAll, so an item that can
            // be reached twice, directly or through nesting, is caught. Example: with inputs A and
            // B, where A is B's child, A is added first; adding A again as B's descendant fails
            // and records "B's parent -> B-> A".
            var subTargetDistinct = new HashSet<DashboardItem>();
            var duplicateItems = new List<string>();
            foreach (var subTarget in subTargets)
            {
                // A null sub item is skipped before it reaches the set, so nulls never count as
                // duplicates.
                if (subTarget == null) continue;
                var addedItem = subTargetDistinct.Add(subTarget);
                if (!addedItem)
                {
                    // Parent comes from an earlier build that nested this item; for a top-level
                    // item it is null and the label starts with " -> ".
                    duplicateItems.Add(subTarget.Parent?.Name + " -> " + subTarget.Name);
                }
                foreach (var descendant in subTarget.GetAll())
                {
                    var added = subTargetDistinct.Add(descendant);
                    if (!added)
                    {
                        duplicateItems.Add(subTarget.Parent?.Name + " -> " + subTarget.Name + "-> " + descendant.Name);
                    }
                }
            }

            // Only the first ten duplicates are listed. The error is reported, but building
            // continues with all sub-items.
            if (duplicateItems.Count > 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Items:\n- \"{string.Join("\"\n- \"", duplicateItems.Take(10))}\"\nAlready exists in the table. It seems that you added the same item twice.\nThis can cause trouble in summing numbers and also the mouse-over part of the dashboard.");
            }
            // Nulls are removed here so they are neither added as children nor given a Parent
            // below.
            subTargets = subTargets.Where(c => c != null).ToList();

            // false is only a fallback; the input itself defaults to true.
            var showSubTargets = false;
            DA.GetData(8, ref showSubTargets);
            var targets = new List<DashboardTarget>();
            DA.GetDataList(9, targets);

            var units = string.Empty;
            DA.GetData(10, ref units);

            var digits = 1;
            DA.GetData(11, ref digits);

            var showValue = false;
            DA.GetData(12, ref showValue);

            DashboardItem inheritedItem = null;
            DA.GetData(13, ref inheritedItem);


            // Without an inherited item a name is required. Because the name is empty inside this
            // branch, the component reports the error, adds a second one if Value still holds the
            // sentinel, and returns with no output.
            if (inheritedItem == null && string.IsNullOrEmpty(name))
            {
                if (string.IsNullOrEmpty(name)) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input Parameter Name failed to collect data");
                if (value == -1337) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input Parameter Value failed to collect data");
                if (string.IsNullOrEmpty(name) || value == -1337) return;
            }

            // Value precedence: a wired Value wins, then the inherited item's value, then 0.
            // Example: with no Value and no inherited item, the value is 0.
            if (inheritedItem != null && value == -1337)
            {
                value = inheritedItem.Value;
            }
            if (value == -1337) value = 0;                    

            // Nullable so the -1 default can become null, meaning no transparency override, while
            // any other number such as 0.5 passes through.
            double? meshTransparency = -1;
            DA.GetData(14, ref meshTransparency);
            if (meshTransparency == -1) meshTransparency = null;

            var geometryGoos = new List<IGH_GeometricGoo>();
            DA.GetDataList(15, geometryGoos);
            // One Guid per goo in input order; a null goo yields Guid.Empty, so the list stays
            // index-aligned with geometryGoos.
            var rhinoGuids = geometryGoos.Select(g => g?.ReferenceID ?? default(Guid)).ToList();

            // Built even when an item is inherited. In that case the FromAnother result below
            // replaces it, so these initializer values serve only the non-inherited path.
            var dbItem = new DashboardItem(
                    name, description, minValue, maxValue, value,
                    true, color, textColor, 0, "", null, null,
                    true, null, meshTransparency, geometryGoos)
            {
                Targets = targets,
                ShowChildren = showSubTargets,
                Units = units,
                Digits = digits,
                RhinoGuids = rhinoGuids,
                Component = this,
                ShowValueInName = showValue
            };

            if (inheritedItem != null)
            {
                // The inherited item supplies the starting values and the arguments passed here
                // overrule them. Targets, Component and ShowValueInName are set afterwards rather
                // than through this call.
                dbItem = DashboardItem.FromAnother(
                           inheritedItem,
                           name,
                           description,
                           minValue,
                           maxValue,
                           value,
                           null,
                           color,
                           textColor,
                           0,
                           null,
                           geometryGoos,
                           rhinoGuids,
                           true,
                           meshTransparency,
                           null,
                           null,
                           null,
                           "",
                           units
                       );
                // An empty Targets input keeps whatever targets FromAnother produced instead of
                // clearing them.
                if (targets.Count > 0) dbItem.Targets = targets;
                dbItem.Component = this;
                dbItem.ShowValueInName = showValue;
            }

            // Children are appended after the item is final, so the inherited path keeps them too.
            // Each child's Parent then points at this item, which is what the duplicate labels
            // above read on later solves.
            dbItem.Children.AddRange(subTargets);

            foreach (var subTarget in subTargets)
            {
                subTarget.Parent = dbItem;
            }


            DA.SetData(0, dbItem);

            // With several iterations the label shows the item count; a single solve shows the
            // name, the formatted value and the units.
            if (base.RunCount > 1)
            {
                Message = $"{base.RunCount} items";
            }
            else
            {
                Message = dbItem.Name + ": " + dbItem.ValueFormatted + " " + dbItem.Units;
            }
        }
        protected override Bitmap Icon => Resources.Icons.DashboardItem;

        /// <summary>
        /// Saved documents identify the component by this Guid, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("1337abc6-f2f8-45a1-891c-2535ef20259c");
    }
}
