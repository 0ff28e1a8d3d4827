/*
 * Wraps an optional name, an optional description and a required number into a DashboardTarget and
 * outputs it, while also showing a short summary in the component's message. When the component
 * runs once in a solution, the message shows the target's name, formatted value and units. When it
 * runs several times, for example over a list of numbers, the message switches to a generic text.
 */
using Grasshopper.Kernel;
using Zalbedex.Dashboards;
using Zalbedex.Resources;
using System;

namespace Zalbedex.Components._6_Dashboard
{
    public class GH_Dashboard_ConstructTarget : Grasshopper_ZalbedexTemplate
    {
        public override GH_Exposure Exposure
        {
            get { return getExposure(GH_Exposure.primary); }
        }
        public GH_Dashboard_ConstructTarget()
            : base("Dashboard Target", "Dashboard Target",
                  "Construct a target value for a Dashboard Item",
                  "LINK Dashboards", ColorScheme.linkEP)
        {
            PathToExample = "\\\\fileserver.example\\Sectors\\02-Parametric Design\\_04 IO Development\\04 Grasshopper\\05 Developer\\Dashboards";
            PathToGif = "\\\\fileserver.example\\Sectors\\02-Parametric Design\\_04 IO Development\\04 Grasshopper\\05 Developer\\Dashboards\\Dashboard3.gif";
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "Name", "Name", GH_ParamAccess.item, "");
            pManager[0].Optional = true;
            pManager.AddTextParameter("Description", "Description", "Description", GH_ParamAccess.item, "");
            pManager[1].Optional = true;
            // Target has no default and is not optional, so without a number the component does
            // not solve for that iteration.
            pManager.AddNumberParameter("Target", "Target", "Target", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Target", "Target", "Target", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The bool returned by GetData is ignored; if nothing arrives, the local default stays
            // in place.
            string name = string.Empty;
            DA.GetData(0, ref name);
            string description = string.Empty;
            DA.GetData(1, ref description);
            double target = 0;
            DA.GetData(2, ref target);

            var output = new DashboardTarget(name, description, target);
            DA.SetData(0, output);
            // RunCount is 1 only on the first iteration, so with three targets the first run
            // writes the summary and the second and third replace it with "Multiple items...".
            if (RunCount == 1)
            {
                Message = $"{output.Name}: {output.ValueFormatted} {output.Units}";
            }
            else
            {
                Message = "Multiple items...";
            }
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get { return Icons.DashboardTarget; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("1337a244-3934-4061-b5e1-ff29bf760b1b"); }
        }
    }
}
