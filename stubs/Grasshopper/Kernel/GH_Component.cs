// Stand-in of the host (Grasshopper), not the host: components, their parameter managers and how one solves.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public abstract class GH_Component : GH_ActiveObject, IGH_Component
    {
        protected GH_Component()
        {
            RegisterParams();
        }

        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
            RegisterParams();
        }

        private void RegisterParams()
        {
            Params = new GH_ComponentParamServer(this);
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public GH_ComponentParamServer Params { get; private set; }

        public string Message { get; set; }

        /// <summary>The SolveInstance calls of the current solution so far (1 during the first).</summary>
        public int RunCount { get; private set; }

        public bool Hidden { get; set; }

        public virtual bool IsPreviewCapable => true;

        /// <summary>
        /// ClippingBox is always empty in this stub, while Grasshopper's component takes it from
        /// the geometry its outputs preview.
        /// </summary>
        public virtual BoundingBox ClippingBox => BoundingBox.Empty;

        /// <summary>
        /// Nothing bakes in this stub: IsBakeCapable is always false and both BakeGeometry
        /// overloads are empty, whereas Grasshopper's component bakes the geometry held by its
        /// outputs.
        /// </summary>
        public virtual bool IsBakeCapable => false;

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);

        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);

        protected abstract void SolveInstance(IGH_DataAccess DA);

        protected virtual void BeforeSolveInstance() { }

        public override void CreateAttributes() => m_attributes = new GH_ComponentAttributes(this);

        /// <summary>Previews the geometry on the outputs.</summary>
        public virtual void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            foreach (IGH_ParamFlow output in Params.Output)
                output.DrawPreview(args, true);
        }

        public virtual void DrawViewportWires(IGH_PreviewArgs args)
        {
            foreach (IGH_ParamFlow output in Params.Output)
                output.DrawPreview(args, false);
        }

        public virtual void BakeGeometry(RhinoDoc doc, List<Guid> obj_ids) { }

        public virtual void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids) { }

        public override bool Write(GH_IWriter writer)
        {
            writer.SetBoolean("Hidden", Hidden);
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            bool hidden = Hidden;
            reader.TryGetBoolean("Hidden", ref hidden);
            Hidden = hidden;
            return base.Read(reader);
        }

        /// <summary>
        /// One solution of this component: messages reset, inputs collect, outputs clear; a locked component or one whose
        /// required input has no data stops there; else BeforeSolveInstance and SolveInstance per iteration.
        /// </summary>
        internal void Solve()
        {
            ClearRuntimeMessages();
            Message = null;
            RunCount = 0;
            foreach (IGH_ParamFlow input in Params.Input)
                input.CollectData();
            foreach (IGH_ParamFlow output in Params.Output)
                output.ClearData();
            if (Locked)
                return;
            var missing = Params.Input.FirstOrDefault(p => !p.Optional && !p.VolatileData.AllData(true).Any());
            if (missing != null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input parameter {missing.NickName} failed to collect data");
                return;
            }
            try
            {
                BeforeSolveInstance();
                var access = new GH_DataAccess(this);
                access.Iterate(() =>
                {
                    RunCount++;
                    SolveInstance(access);
                });
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception:" + e.Message);
            }
        }

        private static int Register(List<IGH_Param> list, GH_Component owner, IGH_Param param, string name, string nickname, string description, GH_ParamAccess access)
        {
            param.Name = name;
            param.NickName = nickname;
            param.Description = description;
            param.Access = access;
            ((IGH_ParamFlow)param).OwnerComponent = owner;
            list.Add(param);
            return list.Count - 1;
        }

        private static int Register<T>(List<IGH_Param> list, GH_Component owner, string name, string nickname, string description, GH_ParamAccess access, params object[] defaults)
            where T : class, IGH_Goo
        {
            // Only integer parameters get a Param_Integer here and every other type a
            // GH_PlainParam, whereas Grasshopper registers its own parameter class for each type,
            // such as Param_Number or Param_String.
            GH_PersistentParam<T> param = typeof(T) == typeof(GH_Integer)
                ? (GH_PersistentParam<T>)(object)new Param_Integer()
                : new GH_PlainParam<T>(name, nickname, description, access);
            if (defaults.Length > 0)
                param.SetPersistentData(defaults);
            return Register(list, owner, param, name, nickname, description, access);
        }

        public class GH_InputParamManager
        {
            private readonly GH_Component owner;

            internal GH_InputParamManager(GH_Component owner)
            {
                this.owner = owner;
            }

            private List<IGH_Param> List => owner.Params.Input;

            public int ParamCount => List.Count;

            public IGH_Param this[int index] => List[index];

            public int AddParameter(IGH_Param parameter, string name, string nickname, string description, GH_ParamAccess access) =>
                Register(List, owner, parameter, name, nickname, description, access);

            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Register<IGH_Goo>(List, owner, name, nickname, description, access);

            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Register<GH_String>(List, owner, name, nickname, description, access);

            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string @default) =>
                Register<GH_String>(List, owner, name, nickname, description, access, @default);

            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Register<GH_Number>(List, owner, name, nickname, description, access);

            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default) =>
                Register<GH_Number>(List, owner, name, nickname, description, access, @default);

            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default) =>
                Register<GH_Integer>(List, owner, name, nickname, description, access, @default);

            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Register<GH_Boolean>(List, owner, name, nickname, description, access);

            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool value) =>
                Register<GH_Boolean>(List, owner, name, nickname, description, access, value);

            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Register<GH_Colour>(List, owner, name, nickname, description, access);

            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access, Color @default) =>
                Register<GH_Colour>(List, owner, name, nickname, description, access, @default);

            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Register<GH_Plane>(List, owner, name, nickname, description, access);

            public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Register<IGH_GeometricGoo>(List, owner, name, nickname, description, access);
        }

        public class GH_OutputParamManager
        {
            private readonly GH_Component owner;

            internal GH_OutputParamManager(GH_Component owner)
            {
                this.owner = owner;
            }

            private List<IGH_Param> List => owner.Params.Output;

            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Register<IGH_Goo>(List, owner, name, nickname, description, access);

            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Register<GH_String>(List, owner, name, nickname, description, access);

            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Register<GH_Number>(List, owner, name, nickname, description, access);

            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Register<GH_Integer>(List, owner, name, nickname, description, access);

            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Register<GH_Boolean>(List, owner, name, nickname, description, access);

            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Register<GH_Colour>(List, owner, name, nickname, description, access);

            public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Register<IGH_GeometricGoo>(List, owner, name, nickname, description, access);
        }
    }

    public class GH_ComponentParamServer
    {
        private readonly GH_Component owner;

        internal GH_ComponentParamServer(GH_Component owner)
        {
            this.owner = owner;
        }

        public List<IGH_Param> Input { get; } = new List<IGH_Param>();

        public List<IGH_Param> Output { get; } = new List<IGH_Param>();

        /// <summary>HOST PART: inserts an input at index, as the zoomable user interface does for variable parameters.</summary>
        public bool RegisterInputParam(IGH_Param new_param, int index)
        {
            ((IGH_ParamFlow)new_param).OwnerComponent = owner;
            Input.Insert(Math.Max(0, Math.Min(index, Input.Count)), new_param);
            owner.ExpireSolution(false);
            owner.Attributes?.ExpireLayout();
            return true;
        }
    }
}
