/*
 * Two hidden, obsolete Grasshopper components that collect dashboard display settings from
 * optional inputs and emit them as one DashboardProperties object on their single output. Each one
 * registers its inputs with default values and marks every input optional, so it solves with
 * nothing wired. In SolveInstance it then reads each input by its registered name and hands the
 * values to the DashboardProperties constructor. The two differ in the background opacity default
 * and in the extra-padding input, which only the first has; the second passes the constant 3.5
 * instead. They also differ in their component GUIDs, which is how Grasshopper tells them apart in
 * saved documents.
 */
using Grasshopper.Kernel;
using Zalbedex.Dashboards;
using System;
using System.Drawing;
using Zalbedex.Resources;

namespace Zalbedex.Components.Obsolete
{
    /// <summary>
    /// Marked obsolete and, through Exposure, hidden; existing instances in saved documents still
    /// load because the type and its GUID remain.
    /// </summary>
    [Obsolete]
    public class GH_Dashboard_ConstructProperties_ALSO_OBSOLETE : Grasshopper_ZalbedexTemplate
    {
        /// <summary>
        /// Both classes pass identical names, description and category to the base template, so on
        /// the canvas only their inputs and GUIDs distinguish them.
        /// </summary>
        public GH_Dashboard_ConstructProperties_ALSO_OBSOLETE()
            : base("Dashboard Properties", "Dash-P", "Overrides for the dashboard setup", "LINK Dashboards", ColorScheme.linkEP)
        {
            PathToExample = @"\\fileserver.example\Shared\Dashboards";
            PathToGif = @"\\fileserver.example\Shared\Dashboards\Dashboard3.gif";
        }

        /// <summary>
        /// GH_Exposure.hidden keeps the component off the toolbar tabs while it can still exist in,
        /// and be loaded from, documents.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // SolveInstance reads inputs by name rather than index, so the name strings there must
            // stay in step with the names registered here.
            pManager.AddTextParameter("_Name", "_Name", "Name", GH_ParamAccess.item, string.Empty);
            // Most numeric inputs default to -1, and an unwired optional input supplies its
            // default, so the properties object receives -1 for any such setting the user does not
            // override.
            pManager.AddIntegerParameter("_X", "_X", "X", GH_ParamAccess.item, -1);
            pManager.AddIntegerParameter("_Y", "_Y", "Y", GH_ParamAccess.item, -1);
            pManager.AddIntegerParameter("_Width", "_Width", "Width", GH_ParamAccess.item, -1);
            pManager.AddNumberParameter("_Scale", "_Scale", "Scale", GH_ParamAccess.item, -1);

            pManager.AddIntegerParameter("_FontSize", "_FontSize", "FontSize", GH_ParamAccess.item, -1);
            pManager.AddIntegerParameter("_Padding", "_Padding", "Padding", GH_ParamAccess.item, -1);
            pManager.AddIntegerParameter("_LineHeight", "_LineHeight", "LineHeight", GH_ParamAccess.item, -1);
            pManager.AddIntegerParameter("_HorizontalOffset", "_HorizontalOffset", "HorizontalOffset", GH_ParamAccess.item, -1);
            pManager.AddIntegerParameter("_Frame", "_Frame", "Frame", GH_ParamAccess.item, -1);
            // Unlike the neighbouring integer settings, the text vertical offset defaults to 0.
            pManager.AddIntegerParameter("_TextVerticalOffset", "_TextVerticalOffset", "TextVerticalOffset", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("_All Viewports", "_All Views", "show in all viewports?", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("_Show Targets", "_Show Targets", "Show the targets?", GH_ParamAccess.item, true);
            // The default opacity is 0.4 here; the second class below uses 0.3.
            pManager.AddNumberParameter("_Background Opacity", "_Background Opacity", "[0 .. 1] Opacity for the background", GH_ParamAccess.item, 0.4);
            // Only this class exposes this setting as an input; the other class has no such input
            // and passes a constant in its place.
            pManager.AddNumberParameter("_ExtraPaddingAfterNested", "_ExtraPaddingAfterNested", "Extra padding after a nested group.\nThis number will be multiplied with the standard padding.\nDefault is 3.5\nSet to 0 for no extra spacing after nested groups", GH_ParamAccess.item, 2.5);



            // Every input is made optional after registration; without this, Grasshopper would
            // refuse to solve while any input is empty and would show a warning instead.
            for (int i = 0; i < pManager.ParamCount; i++)
            {
                pManager[i].Optional = true;
            }
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Properties", "Properties", "Properties", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Settings are fetched as nullable types and passed straight into the
            // DashboardProperties constructor; each name string must match a registered input name
            // exactly, including spaces and the leading underscore.
            string name = GhDataAccessHelper.Fetch<string>(DA, this, "_Name");
            int? x = GhDataAccessHelper.Fetch<int?>(DA, this, "_X");
            int? y = GhDataAccessHelper.Fetch<int?>(DA, this, "_Y");
            int? width = GhDataAccessHelper.Fetch<int?>(DA, this, "_Width");
            double? scale = GhDataAccessHelper.Fetch<double?>(DA, this, "_Scale");

            int? fontSize = GhDataAccessHelper.Fetch<int?>(DA, this, "_FontSize");
            int? padding = GhDataAccessHelper.Fetch<int?>(DA, this, "_Padding");
            int? lineHeight = GhDataAccessHelper.Fetch<int?>(DA, this, "_LineHeight");
            int? horizontalOffset = GhDataAccessHelper.Fetch<int?>(DA, this, "_HorizontalOffset");
            int? frame = GhDataAccessHelper.Fetch<int?>(DA, this, "_Frame");
            int? textVertOffset = GhDataAccessHelper.Fetch<int?>(DA, this, "_TextVerticalOffset");
            bool? showInAllViews = GhDataAccessHelper.Fetch<bool?>(DA, this, "_All Viewports");
            bool? showTargets = GhDataAccessHelper.Fetch<bool?>(DA, this, "_Show Targets");
            double? backgroundOpacity = GhDataAccessHelper.Fetch<double?>(DA, this, "_Background Opacity");
            double? extraPaddingAfterNested = GhDataAccessHelper.Fetch<double?>(DA, this, "_ExtraPaddingAfterNested");


            // All settings go to the constructor by position, so the argument order must follow
            // the constructor's parameter order; swapping two values of the same type would still
            // compile but would put each value in the wrong setting.
            var properties = new DashboardProperties(name, width, scale, fontSize, padding, lineHeight, horizontalOffset, frame, textVertOffset, showInAllViews, showTargets, backgroundOpacity, extraPaddingAfterNested);

            // Index 0 is the only registered output, the Properties parameter.
            DA.SetData(0, properties);
        }

        protected override Bitmap Icon => Icons.DashboardSettings;

        /// <summary>
        /// Grasshopper stores this GUID in saved documents to recreate the component; changing it
        /// would stop existing files from finding this class.
        /// </summary>
        public override Guid ComponentGuid => new Guid("1337a08e-7c25-4d70-9c33-62af858aafe9");
    }
    /// <summary>
    /// Variant of the same component with no extra-padding input and a lower opacity default.
    /// </summary>
    [Obsolete]
    public class GH_Dashboard_ConstructProperties_OBSOLETE : Grasshopper_ZalbedexTemplate
    {
        public GH_Dashboard_ConstructProperties_OBSOLETE()
            : base("Dashboard Properties", "Dash-P", "Overrides for the dashboard setup", "LINK Dashboards", ColorScheme.linkEP)
        {
            PathToExample = @"\\fileserver.example\Shared\Dashboards";
            PathToGif = @"\\fileserver.example\Shared\Dashboards\Dashboard3.gif";
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("_Name", "_Name", "Name", GH_ParamAccess.item, string.Empty);
            pManager.AddIntegerParameter("_X", "_X", "X", GH_ParamAccess.item, -1);
            pManager.AddIntegerParameter("_Y", "_Y", "Y", GH_ParamAccess.item, -1);
            pManager.AddIntegerParameter("_Width", "_Width", "Width", GH_ParamAccess.item, -1);
            pManager.AddNumberParameter("_Scale", "_Scale", "Scale", GH_ParamAccess.item, -1);

            pManager.AddIntegerParameter("_FontSize", "_FontSize", "FontSize", GH_ParamAccess.item, -1);
            pManager.AddIntegerParameter("_Padding", "_Padding", "Padding", GH_ParamAccess.item, -1);
            pManager.AddIntegerParameter("_LineHeight", "_LineHeight", "LineHeight", GH_ParamAccess.item, -1);
            pManager.AddIntegerParameter("_HorizontalOffset", "_HorizontalOffset", "HorizontalOffset", GH_ParamAccess.item, -1);
            pManager.AddIntegerParameter("_Frame", "_Frame", "Frame", GH_ParamAccess.item, -1);
            pManager.AddIntegerParameter("_TextVerticalOffset", "_TextVerticalOffset", "TextVerticalOffset", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("_All Viewports", "_All Views", "show in all viewports?", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("_Show Targets", "_Show Targets", "Show the targets?", GH_ParamAccess.item, true);
            // Background opacity defaults to 0.3 here instead of 0.4.
            pManager.AddNumberParameter("_Background Opacity", "_Background Opacity", "[0 .. 1] Opacity for the background", GH_ParamAccess.item, 0.3);


            for (int i = 0; i < pManager.ParamCount; i++)
            {
                pManager[i].Optional = true;
            }
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Properties", "Properties", "Properties", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = GhDataAccessHelper.Fetch<string>(DA, this, "_Name");
            int? x = GhDataAccessHelper.Fetch<int?>(DA, this, "_X");
            int? y = GhDataAccessHelper.Fetch<int?>(DA, this, "_Y");
            int? width = GhDataAccessHelper.Fetch<int?>(DA, this, "_Width");
            double? scale = GhDataAccessHelper.Fetch<double?>(DA, this, "_Scale");

            int? fontSize = GhDataAccessHelper.Fetch<int?>(DA, this, "_FontSize");
            int? padding = GhDataAccessHelper.Fetch<int?>(DA, this, "_Padding");
            int? lineHeight = GhDataAccessHelper.Fetch<int?>(DA, this, "_LineHeight");
            int? horizontalOffset = GhDataAccessHelper.Fetch<int?>(DA, this, "_HorizontalOffset");
            int? frame = GhDataAccessHelper.Fetch<int?>(DA, this, "_Frame");
            int? textVertOffset = GhDataAccessHelper.Fetch<int?>(DA, this, "_TextVerticalOffset");
            bool? showInAllViews = GhDataAccessHelper.Fetch<bool?>(DA, this, "_All Viewports");
            bool? showTargets = GhDataAccessHelper.Fetch<bool?>(DA, this, "_Show Targets");
            double? backgroundOpacity = GhDataAccessHelper.Fetch<double?>(DA, this, "_Background Opacity");

            // With no extra-padding input, the last constructor argument is the constant 3.5.
            var properties = new DashboardProperties(name,width, scale, fontSize, padding, lineHeight, horizontalOffset, frame,textVertOffset,showInAllViews,showTargets, backgroundOpacity,3.5);

            DA.SetData(0, properties);
        }

        protected override Bitmap Icon => Icons.DashboardSettings;

        /// <summary>
        /// This GUID must stay distinct from the first class's GUID and from every other loaded
        /// component's, even though the two look alike.
        /// </summary>
        public override Guid ComponentGuid => new Guid("1337a08e-7c85-4d70-9c73-62af858aafe9");

    }
}
