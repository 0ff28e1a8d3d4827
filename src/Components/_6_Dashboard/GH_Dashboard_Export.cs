/*
 * Opens an export dialog for the incoming list of dashboard items whenever the Export input is
 * true, and reports failures as warnings. Error texts are kept in the messages field between
 * solutions, so a failed export's warning is shown again on each later solution until the next
 * export clears it. The component has no outputs.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Special;
using Zalbedex.Dashboards;
using Zalbedex.Resources;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Zalbedex.Components._6_Dashboard
{
    public class GH_Dashboard_Export : Grasshopper_ZalbedexTemplate
    {
        public override GH_Exposure Exposure
        {
            get { return getExposure(GH_Exposure.tertiary); }
        }

        List<string> messages = new List<string>();
        public GH_Dashboard_Export()
            : base("Dashboard Export", "Dashboard Export",
                  "Exports dashboards into different formats, connect value list to export picker to see options." ,
                  "LINK Dashboards", Grasshopper_ZalbedexTemplate.ColorScheme.linkEP)
        {
            
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new GH_DashboardItemParam(), "Dashboard item", "DB item", "Dashboard item with subitems to export to format chosen.\nGoes through dashboard and all items and subitems within it and exports it to chosen format.", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Export...", "Export...", "Run the export with the settings provided.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var items = new List<DashboardItem>();
            // The result of GetDataList is not checked; with nothing connected the list stays
            // empty and is still passed to the export.
            DA.GetDataList<DashboardItem>(0, items);
            bool export = false;
            DA.GetData(1, ref export);


            // The export runs on every solution while the input is true, so a toggle left on
            // reopens the dialog whenever anything upstream changes.
            if(export)
            {
                // Old messages are dropped only when a new export starts.
                messages.Clear();
                try
                {
                    DashboardExport.ExportDashboardItemDialog(items);
                }
                catch (Exception e)
                {
                    // Only the exception's message text is kept, not its type or stack trace.
                    messages.Add(e.Message);
                }
            }

            foreach(var m in messages)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, m);
            }
           
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Icons.DashboardPartitioned; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("1337a139-9013-4073-bc1a-53f312804e1a"); }
        }
    }
}
