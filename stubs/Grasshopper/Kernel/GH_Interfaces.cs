// Stand-in of the host (Grasshopper), not the host: the kernel interfaces of document objects, parameters and solving.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public interface IGH_InstanceDescription
    {
        string Name { get; set; }
        string NickName { get; set; }
        string Description { get; set; }
    }

    public interface IGH_DocumentObject : IGH_InstanceDescription
    {
        IGH_Attributes Attributes { get; }
        Guid ComponentGuid { get; }
        void CreateAttributes();
        void AddedToDocument(GH_Document document);
        void RemovedFromDocument(GH_Document document);
        void DocumentContextChanged(GH_Document document, GH_DocumentContext context);
        void ExpireSolution(bool recompute);
    }

    /// <summary>The on-canvas look and mouse handling of one document object.</summary>
    public interface IGH_Attributes
    {
        bool Selected { get; set; }
        RectangleF Bounds { get; set; }
        PointF Pivot { get; set; }
        void ExpireLayout();
        void PerformLayout();
        void RenderToCanvas(GH_Canvas canvas, GH_CanvasChannel channel);
        GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e);
    }

    public interface IGH_ActiveObject : IGH_DocumentObject
    {
        bool Locked { get; set; }
        void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text);
    }

    public interface IGH_PreviewObject
    {
        bool Hidden { get; set; }
        bool IsPreviewCapable { get; }
        BoundingBox ClippingBox { get; }
        void DrawViewportMeshes(IGH_PreviewArgs args);
        void DrawViewportWires(IGH_PreviewArgs args);
    }

    public interface IGH_BakeAwareObject
    {
        bool IsBakeCapable { get; }
        void BakeGeometry(RhinoDoc doc, List<Guid> obj_ids);
        void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids);
    }

    public interface IGH_Component : IGH_ActiveObject, IGH_PreviewObject, IGH_BakeAwareObject
    {
        GH_ComponentParamServer Params { get; }
    }

    public interface IGH_Param : IGH_ActiveObject
    {
        bool Optional { get; set; }
        GH_DataMapping DataMapping { get; set; }
        GH_ParamAccess Access { get; set; }
        IList<IGH_Param> Sources { get; }
        void AddSource(IGH_Param source);
        IGH_Structure VolatileData { get; }
        /// <summary>HOST PART: sets the parameter's own data (branch {0}) from plain values or goo, as a user would.</summary>
        void SetPersistentData(params object[] values);
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetData<T>(string name, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo;
        bool SetData(int index, object data);
        bool SetDataList(int index, IEnumerable data);
        bool SetDataTree(int index, IGH_Structure tree);
    }

    public interface IGH_PreviewArgs
    {
        DisplayPipeline Display { get; }
        GH_Document Document { get; }
    }

    public interface IGH_VariableParameterComponent
    {
        bool CanInsertParameter(GH_ParameterSide side, int index);
        bool CanRemoveParameter(GH_ParameterSide side, int index);
        IGH_Param CreateParameter(GH_ParameterSide side, int index);
        bool DestroyParameter(GH_ParameterSide side, int index);
        void VariableParameterMaintenance();
    }
}
