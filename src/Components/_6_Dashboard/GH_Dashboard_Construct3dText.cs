using System;
using System.Drawing;

using Rhino;
using Rhino.Geometry;

using Grasshopper.Kernel;


using Zalbedex.Dashboards;
using Zalbedex.Resources;
using Zalbedex.Setup;

namespace Zalbedex.Components._6_Dashboard
{
    /// <summary>
    /// Builds a Dashboard3dText value that a dashboard item's geometry input can take. The
    /// component draws nothing itself.
    /// </summary>
    public class GH_Dashboard_Construct3dText : Grasshopper_ZalbedexTemplate
    {
        /// <summary>
        /// Initializes a new instance of the GH_Dashboard_Construct3dText class.
        /// </summary>
        public GH_Dashboard_Construct3dText()
          : base("Dashboard 3dText", "Dashboard 3dText",
              "Use me to create previewable 3d text in the viewport. Connect me to the geometry input of a dashboard item",
              "LINK Dashboards", ColorScheme.linkEP)
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Text and Plane are required; Size and Color are optional and fall back to their
            // registered defaults.
            pManager.AddTextParameter("Text", "Text", "Text", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Plane", "Plane", "Plane", GH_ParamAccess.item);
            // An unconnected size passes -1; how that value is read is left to Dashboard3dText.
            int i = pManager.AddNumberParameter("FontSize", "Size", "Font size", GH_ParamAccess.item, -1); pManager[i].Optional = true;
            int c = pManager.AddColourParameter("Color", "Color", "Color", GH_ParamAccess.item, Color.Black); pManager[c].Optional = true;

        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Dashboard3dText", "Dashboard3dText", "3d text to connect to a dashboard items 'geometry' input", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Inputs are read by index, and the constructor takes color before size, so the input
            // order (text, plane, size, color) is not the argument order.
            Dashboard3dText text3d = new Dashboard3dText(GhDataAccessHelper.Fetch<string>(DA, this, 0), GhDataAccessHelper.Fetch<Plane>(DA, this, 1), GhDataAccessHelper.Fetch<Color>(DA, this, 3), GhDataAccessHelper.Fetch<double>(DA, this, 2));
            DA.SetData(0, text3d);
        }

        protected override System.Drawing.Bitmap Icon => Icons.DashboardText;

        /// <summary>
        /// This GUID ties saved documents to this component and must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("1337aD15-93D3-43F9-9A14-F708D2C754FB");
    }
}
