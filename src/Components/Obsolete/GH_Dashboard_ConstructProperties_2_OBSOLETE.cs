/*
 * Gathers optional display overrides for a dashboard into one DashboardProperties object and
 * outputs it. Every input is optional, and the numeric inputs default to -1 apart from the offsets
 * and ratios. SolveInstance fetches each input through GhDataAccessHelper by its registered name,
 * most of them as nullable types. It then hands them to the constructor together with fixed values
 * for the fonts and the pin setting.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Zalbedex.Dashboards;

namespace Zalbedex.Components.Obsolete
{
	[Obsolete]
	public class GH_Dashboard_ConstructProperties_2_OBSOLETE : Grasshopper_ZalbedexTemplate
	{
		public GH_Dashboard_ConstructProperties_2_OBSOLETE() : base("Dashboard Properties", "Dashboard Properties", "Overrides for the LINK Dashboard setup", "LINK Dashboards", Grasshopper_ZalbedexTemplate.ColorScheme.linkEP, Grasshopper_ZalbedexTemplate.LinkPhase.Release, "")
		{
			PathToExample = "\\\\fileserver.example\\Sectors\\02-Parametric Design\\_04 IO Development\\04 Grasshopper\\05 Jordan\\Dashboards";
			PathToGif = "\\\\fileserver.example\\Sectors\\02-Parametric Design\\_04 IO Development\\04 Grasshopper\\05 Jordan\\Dashboards\\Dashboard3.gif";
		}

		/// <summary>
		/// Hidden exposure keeps it off the toolbar while saved documents that use it still open.
		/// </summary>
		public override GH_Exposure Exposure => GH_Exposure.hidden;

		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddTextParameter("_Name", "_Name", "Name", GH_ParamAccess.item, string.Empty);
			// Several integer and scale inputs default to -1 rather than a real size, so a
			// consumer of DashboardProperties can tell "no override" from an actual value.
			pManager.AddIntegerParameter("_Width", "_Width", "Width", GH_ParamAccess.item, -1);
			pManager.AddNumberParameter("_Scale", "_Scale", "Scale", GH_ParamAccess.item, -1.0);
			pManager.AddIntegerParameter("_FontSize", "_FontSize", "FontSize", GH_ParamAccess.item, -1);
			pManager.AddIntegerParameter("_Padding", "_Padding", "Padding", GH_ParamAccess.item, -1);
			pManager.AddIntegerParameter("_LineHeight", "_LineHeight", "LineHeight", GH_ParamAccess.item, -1);
			pManager.AddIntegerParameter("_HorizontalOffset", "_HorizontalOffset", "HorizontalOffset - will offset each time you jump into nested groups.\n\nSet to negative to offset towards left instead of right.\nThis could be useful for legends etc.", GH_ParamAccess.item, -1);
			pManager.AddIntegerParameter("_Frame", "_Frame", "Frame", GH_ParamAccess.item, -1);
			pManager.AddIntegerParameter("_TextVerticalOffset", "_TextVerticalOffset", "TextVerticalOffset", GH_ParamAccess.item, 0);
			pManager.AddBooleanParameter("_All Viewports", "_All Views", "show in all viewports?", GH_ParamAccess.item, value: false);
			pManager.AddBooleanParameter("_Show Targets", "_Show Targets", "Show the targets?", GH_ParamAccess.item, value: true);
			// The description gives the expected range as 0 to 1. The value is passed on as
			// fetched, without clamping here.
			pManager.AddNumberParameter("_Background Opacity", "_Background Opacity", "[0 .. 1] Opacity for the background", GH_ParamAccess.item, 0.4);
			pManager.AddNumberParameter("_ExtraPaddingAfterNested", "_ExtraPaddingAfterNested", "Extra padding after a nested group.\nThis number will be multiplied with the standard padding.\nDefault is 3.5\nSet to 0 for no extra spacing after nested groups", GH_ParamAccess.item, 2.5);
			// Every parameter is made optional, so the component solves with no wires at all and
			// relies on the registered defaults.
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
			// Each Fetch call uses the exact name string given at registration, so renaming a
			// parameter means updating the matching string here.
			string name = GhDataAccessHelper.Fetch<string>(DA, this, "_Name");
			int? width = GhDataAccessHelper.Fetch<int?>(DA, this, "_Width");
			double? scale = GhDataAccessHelper.Fetch<double?>(DA, this, "_Scale");
			int? fontSize = GhDataAccessHelper.Fetch<int?>(DA, this, "_FontSize");
			int? padding = GhDataAccessHelper.Fetch<int?>(DA, this, "_Padding");
			int? lineHeight = GhDataAccessHelper.Fetch<int?>(DA, this, "_LineHeight");
			int? horizontalOffset = GhDataAccessHelper.Fetch<int?>(DA, this, "_HorizontalOffset");
			int? frame = GhDataAccessHelper.Fetch<int?>(DA, this, "_Frame");
			int? textVerticalOffset = GhDataAccessHelper.Fetch<int?>(DA, this, "_TextVerticalOffset");
			bool? showInAllViewports = GhDataAccessHelper.Fetch<bool?>(DA, this, "_All Viewports");
			bool? showTargets = GhDataAccessHelper.Fetch<bool?>(DA, this, "_Show Targets");
			double? backgroundOpacity = GhDataAccessHelper.Fetch<double?>(DA, this, "_Background Opacity");
			double? extraPaddingAfterNested = GhDataAccessHelper.Fetch<double?>(DA, this, "_ExtraPaddingAfterNested");
			// The trailing arguments are fixed: null for both fonts and true for pins, matching
			// the positions where GH_Dashboard_ConstructProperties_3x_OBSOLETE passes barFont,
			// tooltipFont and showPins.
			DashboardProperties props = new(name, width, scale, fontSize, padding, lineHeight, horizontalOffset, frame, textVerticalOffset, showInAllViewports, showTargets, backgroundOpacity, extraPaddingAfterNested, null, null, true, null);
			DA.SetData(0, props);
		}

		protected override Bitmap Icon => Resources.Icons.DashboardSettings;

		/// <summary>
		/// The saved-document identity of this component. Changing it orphans existing instances in
		/// files.
		/// </summary>
		public override Guid ComponentGuid => new Guid("1337a08e-7c25-4c20-9c33-62af858aafe9");
	}
}
