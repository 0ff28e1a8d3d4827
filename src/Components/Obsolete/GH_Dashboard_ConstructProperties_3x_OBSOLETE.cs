/*
 * Gathers dashboard display overrides into a DashboardProperties object for output. It covers the
 * same set as the two-font-less properties component, plus bar font, tooltip font and a pin
 * toggle. SolveInstance fetches each input by its registered name and turns empty font strings
 * into null. It then passes all sixteen values, plus a final null, to the DashboardProperties
 * constructor.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Zalbedex.Dashboards;

namespace Zalbedex.Components.Obsolete
{
	[Obsolete]
	public class GH_Dashboard_ConstructProperties_3x_OBSOLETE : Grasshopper_ZalbedexTemplate
	{
		public GH_Dashboard_ConstructProperties_3x_OBSOLETE() : base("Dashboard Properties", "Dashboard Properties", "Overrides for the LINK Dashboard setup", "LINK Dashboards", Grasshopper_ZalbedexTemplate.ColorScheme.linkEP, Grasshopper_ZalbedexTemplate.LinkPhase.Release, "")
		{
			PathToExample = "\\\\fileserver.example\\Sectors\\02-Parametric Design\\_04 IO Development\\04 Grasshopper\\05 Jordan\\Dashboards";
			PathToGif = "\\\\fileserver.example\\Sectors\\02-Parametric Design\\_04 IO Development\\04 Grasshopper\\05 Jordan\\Dashboards\\Dashboard3.gif";
		}

		public override GH_Exposure Exposure => getExposure(GH_Exposure.hidden);

		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddTextParameter("_Name", "_Name", "Name", GH_ParamAccess.item, string.Empty);
			// The -1 defaults on the size inputs mark "no override" rather than a usable
			// dimension.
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
			pManager.AddNumberParameter("_Background Opacity", "_Background Opacity", "[0 .. 1] Opacity for the background", GH_ParamAccess.item, 0.4);
			// Extra spacing after a nested group, as a multiple of the padding. For example, with
			// padding 4 the default 3.5 gives 14 units.
			pManager.AddNumberParameter("_ExtraPaddingAfterNested", "_ExtraPaddingAfterNested", "Extra padding after a nested group.\nThis number will be multiplied with the standard padding.\nDefault is 3.5\nSet to 0 for no extra spacing after nested groups", GH_ParamAccess.item, 3.5);
			// Both font inputs default to an empty string, which SolveInstance turns into null
			// before construction.
			pManager.AddTextParameter("_BarFont", "_BarFont", "Font for the text on the bar", GH_ParamAccess.item, "");
			pManager.AddTextParameter("_TooltipFont", "_TooltipFont", "Font for the text on the mouseover", GH_ParamAccess.item, "");
			pManager.AddBooleanParameter("_ShowPins", "_ShowPins", "Adds the functionality to pin objects. On by default", GH_ParamAccess.item, value: true);
			// All inputs become optional, so an unwired component still produces a properties
			// object from the defaults.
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
			// Lookups go by parameter name, so each string must match its registration exactly.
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
			string barFont = GhDataAccessHelper.Fetch<string>(DA, this, "_BarFont");
			string tooltipFont = GhDataAccessHelper.Fetch<string>(DA, this, "_TooltipFont");
			// Fetched as a plain bool, unlike the nullable booleans above, so showPins always
			// carries a concrete value, true when left at its default.
			bool showPins = GhDataAccessHelper.Fetch<bool>(DA, this, "_ShowPins");
			// Empty font names become null, so the constructor sees "no font given" rather than a
			// blank font name.
			if (string.IsNullOrEmpty(barFont))
			{
				barFont = null;
			}
			if (string.IsNullOrEmpty(tooltipFont))
			{
				tooltipFont = null;
			}
			// Argument order follows the constructor's positions. The fonts and showPins occupy
			// the slots where GH_Dashboard_ConstructProperties_2_OBSOLETE passes null, null and
			// true.
			DashboardProperties props = new(name, width, scale, fontSize, padding, lineHeight, horizontalOffset, frame, textVerticalOffset, showInAllViewports, showTargets, backgroundOpacity, extraPaddingAfterNested, barFont, tooltipFont, showPins, null);
			DA.SetData(0, props);
		}

		protected override Bitmap Icon => Resources.Icons.DashboardSettings;

		/// <summary>
		/// Grasshopper matches saved components by this id, so it must stay fixed for existing
		/// documents to load this component.
		/// </summary>
		public override Guid ComponentGuid => new Guid("1337a08e-7c25-4c10-9c13-62af258aafe9");
	}
}
