/*
 * Builds one dashboard item from the component's inputs and outputs it for nesting or display.
 * SolveInstance reads each input by index. It refuses to build when neither a name nor an
 * inherited item is given, and it resolves the value from this input, then the inherited item,
 * then zero. The children are linked to the new item in both directions. The per-instance
 * defaultColor, picked when the component is placed in a document, fills in when no color is
 * wired.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Zalbedex.Dashboards;
using Zalbedex.Helpers.Basic;

namespace Zalbedex.Components.Obsolete
{
	[Obsolete]
	public class GH_Dashboard_ConstructItem_OBSOLETE : Grasshopper_ZalbedexTemplate
	{
		/// <summary>
		/// Set once per instance in AddedToDocument and used by SolveInstance whenever the color
		/// input is left at Color.Empty.
		/// </summary>
		private Color defaultColor;

		/// <summary>
		/// Hidden exposure keeps the component off the toolbar while documents that already contain
		/// it still load.
		/// </summary>
		public override GH_Exposure Exposure => GH_Exposure.hidden;

		public GH_Dashboard_ConstructItem_OBSOLETE() : base("Dashboard Item", "Dash-I", "Constructs a dashboard item. Can be nested. Copy the component if you wish another default color", "LINK Dashboards", Grasshopper_ZalbedexTemplate.ColorScheme.linkEP, Grasshopper_ZalbedexTemplate.LinkPhase.Release, "")
		{
			PathToExample = "\\\\fileserver.example\\Sectors\\02-Parametric Design\\_04 IO Development\\04 Grasshopper\\05 Jordan\\Dashboards";
			PathToGif = "\\\\fileserver.example\\Sectors\\02-Parametric Design\\_04 IO Development\\04 Grasshopper\\05 Jordan\\Dashboards\\Dashboard3.gif";
		}

		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager[pManager.AddTextParameter("Name", "Name", "Name, this is the text that will be displayed.", GH_ParamAccess.item, "")].Optional = true;
			pManager[pManager.AddTextParameter("_Description", "Description", "Description, this text will be displayed on mouse over", GH_ParamAccess.item, "")].Optional = true;
			// The -1337.0 default is compared against in SolveInstance to tell that no value was
			// supplied, so changing it here means changing every comparison there too.
			pManager[pManager.AddNumberParameter("Value", "Value", "Value", GH_ParamAccess.item, -1337.0)].Optional = true;
			pManager[pManager.AddNumberParameter("_MinValue", "_MinValue", "MinValue, default is 0", GH_ParamAccess.item, 0.0)].Optional = true;
			pManager[pManager.AddNumberParameter("_MaxValue", "_MaxValue", "MaxValue, default is 100", GH_ParamAccess.item, 100.0)].Optional = true;
			// Color.Empty is the unset marker that SolveInstance swaps for defaultColor.
			pManager[pManager.AddColourParameter("_Color", "_Color", "Color. Alpha is used.", GH_ParamAccess.item, Color.Empty)].Optional = true;
			pManager[pManager.AddColourParameter("_TextColor", "_TextColor", "TextColor. Alpha is not used.", GH_ParamAccess.item)].Optional = true;
			pManager[pManager.AddGenericParameter("_Sub items", "_Sub items", "Sub items, input items here to nest them into the collapsable structure.", GH_ParamAccess.list)].Optional = true;
			pManager[pManager.AddBooleanParameter("_Show sub", "_Show sub", "Determines whether to collabse the subtargets by default", GH_ParamAccess.item, true)].Optional = true;
			pManager[pManager.AddGenericParameter("_Targets", "_Targets", "Targets", GH_ParamAccess.list)].Optional = true;
			pManager[pManager.AddTextParameter("_units", "_units", "units to show on mouse over etc", GH_ParamAccess.item, "")].Optional = true;
			pManager[pManager.AddIntegerParameter("_decimals", "_decimals", "accuracy in decimals.  type 3 for 0.000, and -4 for 10000", GH_ParamAccess.item, 1)].Optional = true;
			pManager[pManager.AddGenericParameter("_Inherit Item", "_Inherit item", "Use this to input a dashboard item from simulations.\nWe will use default values from the inherited item and overrule with values from this component.", GH_ParamAccess.item)].Optional = true;
			// Registered without its own Optional flag, but the loop below marks every input
			// optional, this one included.
			pManager.AddGeometryParameter("_Associated Geo", "_Geo", "associated geometry to highlight/select when mouse over.\nA colored mesh will show vertex colors.\nOther meshes will inherit color from component", GH_ParamAccess.list);
			for (int i = 0; i < pManager.ParamCount; i++)
			{
				pManager[i].Optional = true;
			}
		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddGenericParameter("DashboardItem", "DashboardItem", "DashboardItem", GH_ParamAccess.item);
		}

		public override void AddedToDocument(GH_Document document)
		{
			// Each placed instance draws its own color from ColorHelper, so two copies of the
			// component usually get different defaults.
			defaultColor = ColorHelper.GetNextColor();
			base.AddedToDocument(document);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			string name = string.Empty;
			DA.GetData(0, ref name);

			string description = string.Empty;
			DA.GetData(1, ref description);

			// A null description becomes "", so the item never receives null here.
			if (string.IsNullOrEmpty(description))
			{
				description = "";
			}

			double minValue = 0.0;
			DA.GetData(3, ref minValue);

			double maxValue = 0.0;
			DA.GetData(4, ref maxValue);

			double value = 0.0;
			DA.GetData(2, ref value);

			Color color = Color.Empty;
			DA.GetData(5, ref color);

			// Color.Empty (the input default) reports Name "0", so an unwired color input falls
			// back to defaultColor.
			if (color.Name == "0")
			{
				color = defaultColor;
			}

			Color textColor = Color.White;
			DA.GetData(6, ref textColor);

			List<DashboardItem> elements = new();
			DA.GetDataList(7, elements);
			// Null entries are dropped here so that setting Parent on each child further down
			// cannot hit a null.
			elements = elements.Where(c => c != null).ToList();


			bool showChildren = false;
			DA.GetData(8, ref showChildren);

			List<DashboardTarget> targets = new();
			DA.GetDataList(9, targets);

			string units = string.Empty;
			DA.GetData(10, ref units);

			int digits = 1;
			DA.GetData(11, ref digits);

			DashboardItem inheritedItem = null;
			DA.GetData(12, ref inheritedItem);

			// Without an inherited item, an empty name always ends the solve after the warnings,
			// and no output is set. The value warning is added as well when Value was also left at
			// -1337.0.
			if (inheritedItem == null && string.IsNullOrEmpty(name))
			{
				if (string.IsNullOrEmpty(name))
				{
					AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input Parameter Name failed to collect data");
				}

				if (value == -1337.0)
				{
					AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input Parameter Value failed to collect data");
				}

				if (string.IsNullOrEmpty(name) || value == -1337.0)
				{
					return;
				}
			}

			// Value resolution: for example, with Value unwired and an inherited item whose Value
			// is 42, value becomes 42. With neither, the next check turns it into 0.
			if (inheritedItem != null && value == -1337.0)
			{
				value = inheritedItem.Value;
			}

			if (value == -1337.0)
			{
				value = 0.0;
			}

			List<Grasshopper.Kernel.Types.IGH_GeometricGoo> geoObjs = new();
			DA.GetDataList(13, geoObjs);

			// ReferenceID is the id of the Rhino object behind each geometry input. It is used to
			// highlight or select that object. A null entry gets Guid.Empty.
			List<Guid> guids = geoObjs.Select(g => g?.ReferenceID ?? default(Guid)).ToList();

			// Built first from this component's inputs alone. When an inherited item is present,
			// this object is replaced below.
			DashboardItem dashboardItem = new(name, description, minValue, maxValue, value, true, color, textColor, 0, "", null, null, true, null, null, null)
			{
				Targets = targets,
				ShowChildren = showChildren,
				Units = units,
				Digits = digits,
				AssociatedGeometry = geoObjs,
				RhinoGuids = guids,
				Component = this
			};

			if (inheritedItem != null)
			{
				// FromAnother takes the inherited item as the base and passes this component's
				// inputs, with null in several slots. The resulting object is what gets output.
				dashboardItem = DashboardItem.FromAnother(inheritedItem, name, description, minValue, maxValue, value, null, color, textColor, 0, null, geoObjs, guids, true, null, null, null, null, "", units);
				// Targets from this component win only when at least one was given. Otherwise
				// whatever FromAnother produced is kept.
				if (targets.Count > 0) dashboardItem.Targets = targets;
				dashboardItem.Component = this;
			}

			// The child items get this item as Parent, so the tree can be walked downward through
			// Children and upward through Parent.
			dashboardItem.Children.AddRange(elements);
			foreach (DashboardItem item in elements)
			{
				item.Parent = dashboardItem;
			}

			DA.SetData(0, dashboardItem);

			// A single run shows name, formatted value and units on the component. For example,
			// with 5 runs it shows "5 items".
			if (RunCount <= 1)
			{
				Message = dashboardItem.Name + ": " + dashboardItem.ValueFormatted + " " + dashboardItem.Units;
			}
			else
			{
				Message = $"{RunCount} items";
			}
		}

		protected override Bitmap Icon => Resources.Icons.DashboardItem;

		/// <summary>
		/// Grasshopper identifies the component in saved documents by this id, so changing it stops
		/// existing files from finding it.
		/// </summary>
		public override Guid ComponentGuid => new Guid("1337abc6-f2f8-45f1-891c-2535ef20659c");
	}
}
