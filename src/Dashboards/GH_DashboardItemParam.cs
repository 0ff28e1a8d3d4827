/*
 * A Grasshopper parameter that holds dashboard items, previews each item's associated geometry in
 * Rhino viewports, bakes that geometry and offers an export menu entry. The shaded pass draws
 * breps, surfaces and meshes with a per-item material, and the wire pass draws outlines; each pass
 * then hands over to the base preview drawing. ClippingBox unites the bounding boxes of items that
 * have geometry, so the viewport can fit the previews. Prompting for values returns cancel, so the
 * parameter is filled only from wires or stored data.
 */
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Zalbedex.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;
using Forms = System.Windows.Forms;
using Grasshopper.Kernel.Types;
using System.Drawing;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.Commands;
using Zalbedex.Helpers;

namespace Zalbedex.Dashboards
{
    public class GH_DashboardItemParam : EP_DashboardItemParamBase<DashboardItem>, IGH_PreviewObject, IGH_BakeAwareObject
    {
        public GH_DashboardItemParam() : base(
            "Param Dashboard Item",
            "Param Dashboard Item",
            "Contains a LINK Dashboard Item",
            "LINK Dashboards") { }

        /// <summary>
        /// Built from the shared prefix and a fixed suffix. Grasshopper identifies the parameter in
        /// saved files by this value, so it must stay the same.
        /// </summary>
        public override Guid ComponentGuid => new Guid(guidPrefix + "0000000-0000-0000-0000-000DA5F80AFD");

        protected override Bitmap Icon => IconDashboardItemParam;

        /// <summary>
        /// Always true, so Grasshopper offers baking for this parameter.
        /// </summary>
        bool IGH_BakeAwareObject.IsBakeCapable => true;

        /// <summary>
        /// Stores the preview on/off state that is set through the Grasshopper interface.
        /// </summary>
        bool IGH_PreviewObject.Hidden { get; set; }

        bool IGH_PreviewObject.IsPreviewCapable => true;

        /// <summary>
        /// Places the parameter in the seventh exposure group of its panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.septenary;

        /// <summary>
        /// Both prompts set an empty result and return cancel, so setting persistent data
        /// interactively yields nothing.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<DashboardItem> values)
        {
            values = new List<DashboardItem>();
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref DashboardItem value)
        {
            value = new DashboardItem();
            return GH_GetterResult.cancel;
        }

        /// <summary>
        /// My clipping box
        /// </summary>
        public BoundingBox ClippingBox => GetBoundingBox();

        /// <summary>
        /// Calculates the bounding box of all the wire data
        /// </summary>
        /// <returns></returns>
        private BoundingBox GetBoundingBox()
        {
            //Creating a new BoundingBox
            BoundingBox box = BoundingBox.Unset;

            //Getting all the objects with a boundingbox
            var objectsWithBoundingBox = m_data.OfType<DashboardItem>().Where(item => item != null && item.AssociatedGeometry.Count > 0);


            // The union is seeded from the first item whose bounding box updates; if none does,
            // Unset is returned.
            if (objectsWithBoundingBox.FirstOrDefault(item => item.UpdateBoundingBox()) is DashboardItem firstItem)
                box = firstItem.Boundingbox ?? default;
            else
                return box;

            // Items whose UpdateBoundingBox returns false are left out of the union; the seed may
            // be met again, which leaves the union unchanged.
            foreach (var item in objectsWithBoundingBox.Skip(1))
                if (item.UpdateBoundingBox())
                    box.Union(item.Boundingbox ?? default);

            // Holds the union of the seed box and each later item whose UpdateBoundingBox call
            // succeeded.
            return box;
        }

        //VISIBILITY
        void IGH_BakeAwareObject.BakeGeometry(RhinoDoc doc, List<Guid> obj_ids) => BakeGeometry(doc, null, obj_ids);

        /// <summary>
        /// Convenience overload that bakes without explicit attributes, the same as the interface
        /// method.
        /// </summary>
        public void BakeGeometry(RhinoDoc doc, List<Guid> obj_ids) => BakeGeometry(doc, null, obj_ids);

        /// <summary>
        /// Each item bakes its own geometry with the given attributes, which may be null.
        /// </summary>
        public void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids)
        {
            foreach (DashboardItem item in m_data)
                item.BakeRhinoGeometries(att);
        }

        /// <summary>
        /// In the shaded pass, each item with geometry gets one material built from the item's
        /// colour and a fixed grey emission. Its transparency is 0.3 unless the item overrides it.
        /// </summary>
        void IGH_PreviewObject.DrawViewportMeshes(IGH_PreviewArgs args)
        {
            foreach (DashboardItem item in m_data.Cast<DashboardItem>())
            {
                if (item != null && item.AssociatedGeometry.Count > 0)
                {
                    DisplayMaterial displayMaterial = new DisplayMaterial
                    {
                        Diffuse = item.Color,
                        Emission = Color.FromArgb(255, 150, 150, 150),
                        IsTwoSided = false,
                        Shine = 0.3,
                        Transparency = item.MeshTransparencyOverride ?? 0.3
                    };

                    foreach (IGH_GeometricGoo goo in item.AssociatedGeometry)
                    {
                        if (goo is null)
                            continue;

                        // Dashboard text draws itself and needs no material.
                        if (goo is Dashboard3dText textGoo)
                        {
                            textGoo.Draw(args.Display);
                            continue;
                        }

                        if (goo is GH_Brep brepGoo)
                        {
                            args.Display.DrawBrepShaded(brepGoo.Value, displayMaterial);
                            continue;
                        }

                        // Meshes that carry vertex colours are shown with those colours, and other
                        // meshes use the item material. Naked edges are outlined in the item
                        // colour in both cases.
                        if (goo is GH_Mesh meshGoo)
                        {
                            if (meshGoo.Value.VertexColors.Count == 0)
                            {
                                args.Display.DrawMeshShaded(meshGoo.Value, displayMaterial);
                            }
                            else
                            {
                                args.Display.DrawMeshFalseColors(meshGoo.Value);
                            }

                            Polyline[] polylines = meshGoo.Value.GetNakedEdges();
                            if (polylines != null)
                            {
                                foreach (Polyline pl in polylines)
                                {
                                    args.Display.DrawPolyline(pl, item.Color, 2);
                                }
                            }

                            continue;
                        }

                        if (goo is GH_Curve curveGoo)
                        {
                            args.Display.DrawCurve(curveGoo.Value, item.Color, 2);
                            continue;
                        }

                        if (goo is GH_Point pointGoo)
                        {
                            args.Display.DrawPoint(pointGoo.Value);
                            continue;
                        }

                        if (goo is GH_Line lineGoo)
                        {
                            args.Display.DrawLine(lineGoo.Value, item.Color, 2);
                            continue;
                        }

                        if (goo is GH_Surface surfGoo)
                        {
                            args.Display.DrawBrepShaded(surfGoo.Value, displayMaterial);
                            continue;
                        }

                        // Any other geometry type is drawn only if it casts to a Rhino object;
                        // otherwise it is skipped.
                        if (goo.CastTo(out RhinoObject rhinoObject))
                            args.Display.DrawObject(rhinoObject);
                    }
                }
            }

            // Draws the base parameter's standard mesh preview after the dashboard geometry.
            Preview_DrawMeshes(args);
        }

        /// <summary>
        /// In the wire pass, geometry is outlined in the item colour only in wireframe preview mode
        /// and in black otherwise.
        /// </summary>
        void IGH_PreviewObject.DrawViewportWires(IGH_PreviewArgs args)
        {
            foreach (var item in m_data.Cast<DashboardItem>())
            {
                Color wireColor = args.Document.PreviewMode == GH_PreviewMode.Wireframe && item != null ? item.Color : Color.Black;

                if (item != null && item.AssociatedGeometry.Count > 0)
                {
                    DisplayMaterial displayMaterial = new DisplayMaterial();
                    displayMaterial.Diffuse = item.Color;
                    displayMaterial.Emission = Color.FromArgb(255, 150, 150, 150);
                    displayMaterial.IsTwoSided = false;
                    displayMaterial.Shine = 0.3;
                    displayMaterial.Transparency = item.MeshTransparencyOverride ?? 0.3;

                    foreach (var goo in item.AssociatedGeometry)
                    {
                        if (goo is null)
                            continue;

                        if (goo is GH_Brep brepGoo)
                        {
                            args.Display.DrawBrepWires(brepGoo.Value, wireColor, -1);
                            continue;
                        }

                        if (goo is GH_Mesh meshGoo)
                        {
                            // Mesh wires and naked edges both use the wire colour, so vertex
                            // colours are not shown in this pass.
                            args.Display.DrawMeshWires(meshGoo.Value, wireColor);
                            Polyline[] polylines = meshGoo.Value.GetNakedEdges();

                            if (polylines != null)
                            {
                                foreach (Polyline pl in polylines)
                                {
                                    args.Display.DrawPolyline(pl, wireColor, 2);
                                }
                            }

                            continue;
                        }

                        if (goo is GH_Curve curveGoo)
                        {
                            args.Display.DrawCurve(curveGoo.Value, wireColor, 2);
                            continue;
                        }

                        if (goo is GH_Point pointGoo)
                        {
                            // Points are drawn without a colour argument, so they do not follow
                            // the wire colour.
                            args.Display.DrawPoint(pointGoo.Value);
                            continue;
                        }

                        if (goo is GH_Line lineGoo)
                        {
                            args.Display.DrawLine(lineGoo.Value, wireColor, 2);
                            continue;
                        }

                        if (goo is GH_Surface surfGoo)
                        {
                            args.Display.DrawBrepWires(surfGoo.Value, wireColor);
                            continue;
                        }

                        // Types not matched above are drawn only if they cast to a Rhino object.
                        if (goo.CastTo(out RhinoObject rhinoObject))
                            args.Display.DrawObject(rhinoObject);
                    }
                }
            }

            // Draws the base parameter's standard wire preview after the dashboard geometry.
            Preview_DrawWires(args);
        }

        /// <summary>
        /// The caster returns null for every object, so no value comes from the preferred-cast
        /// path.
        /// </summary>
        protected override DashboardItem PreferredCast(object data) => GH_DashboardItemParameter_Caster.CastPreferred(data);

        public override void AppendAdditionalMenuItems(Forms.ToolStripDropDown menu)
        {
            // The list is taken when the menu is built, so the export uses the items present at
            // that moment.
            var items = m_data.Cast<DashboardItem>().ToList();

            Forms.ToolStripMenuItem exportData = new Forms.ToolStripMenuItem("Export Data...");
            exportData.Click += (s, ev) =>
            {
                DashboardExport.ExportDashboardItemDialog(items);
            };
            exportData.Image = Resources.Icons.Save;
            menu.Items.Add(exportData);

            // The base menu entries are appended after the export entry.
            base.AppendAdditionalMenuItems(menu);
        }
    }
}
