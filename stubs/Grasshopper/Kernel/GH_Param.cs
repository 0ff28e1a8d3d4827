// Stand-in of the host (Grasshopper), not the host: parameters, which hold, take in and convert data.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Display;

namespace Grasshopper.Kernel
{
    /// <summary>What the solver needs of a parameter whatever its goo type.</summary>
    internal interface IGH_ParamFlow
    {
        GH_Component OwnerComponent { get; set; }
        /// <summary>
        /// Takes the sources' data, else the persistent data, else nothing on a component's input (its volatile data is
        /// cleared first, as in Grasshopper); a loose parameter keeps what is there (a seed).
        /// </summary>
        void CollectData();
        void ClearData();
        void AddData(object data, GH_Path path);
        void DrawPreview(IGH_PreviewArgs args, bool meshes);
    }

    public abstract class GH_Param<T> : GH_ActiveObject, IGH_Param, IGH_ParamFlow where T : class, IGH_Goo
    {
        protected GH_Structure<T> m_data = new GH_Structure<T>();

        protected GH_Param(string name, string nickname, string description, string category, string subcategory, GH_ParamAccess access)
            : base(name, nickname, description, category, subcategory)
        {
            Access = access;
        }

        public bool Optional { get; set; }
        public GH_DataMapping DataMapping { get; set; }
        public GH_ParamAccess Access { get; set; }
        public IList<IGH_Param> Sources { get; } = new List<IGH_Param>();
        public IGH_Structure VolatileData => m_data;

        GH_Component IGH_ParamFlow.OwnerComponent { get; set; }

        public void AddSource(IGH_Param source)
        {
            Sources.Add(source);
            ExpireOwner();
        }

        /// <summary>Expires the component this parameter belongs to, or the parameter itself when loose.</summary>
        internal void ExpireOwner() => (((IGH_ParamFlow)this).OwnerComponent ?? (GH_DocumentObject)this).Expired = true;

        public abstract void SetPersistentData(params object[] values);

        /// <summary>Puts data at an index of a branch (filling with nulls up to it).</summary>
        public void AddVolatileData(GH_Path path, int index, T data)
        {
            var branch = m_data.EnsurePath(path);
            while (branch.Count <= index)
                branch.Add(null);
            branch[index] = data;
            ExpireOwner();
        }

        public override void CreateAttributes() => m_attributes = new GH_ParamAttributes(this);

        /// <summary>The cast this parameter prefers for incoming data; null leaves it to the general conversions.</summary>
        protected virtual T PreferredCast(object data) => null;

        /// <summary>The parameter's own data when it has no sources; null when it keeps none.</summary>
        internal virtual GH_Structure<T> OwnData => null;

        protected void Preview_DrawMeshes(IGH_PreviewArgs args) => DrawGeometry(args, true);

        protected void Preview_DrawWires(IGH_PreviewArgs args) => DrawGeometry(args, false);

        private void DrawGeometry(IGH_PreviewArgs args, bool meshes)
        {
            // FromArgb with three arguments gives an opaque colour, and it is used whether or not
            // the parameter is selected, unlike Grasshopper, which draws selected objects in its
            // selection colour.
            var material = new DisplayMaterial(Color.FromArgb(150, 0, 0));
            var wire = Color.FromArgb(150, 0, 0);
            foreach (var goo in m_data.OfType<IGH_GeometricGoo>())
            {
                switch (goo)
                {
                    case GH_Mesh mesh when meshes: args.Display.DrawMeshShaded(mesh.Value, material); break;
                    case GH_Brep brep when meshes: args.Display.DrawBrepShaded(brep.Value, material); break;
                    case GH_Surface surface when meshes: args.Display.DrawBrepShaded(surface.Value, material); break;
                    case GH_Mesh mesh: args.Display.DrawMeshWires(mesh.Value, wire); break;
                    case GH_Brep brep: args.Display.DrawBrepWires(brep.Value, wire); break;
                    case GH_Surface surface: args.Display.DrawBrepWires(surface.Value, wire); break;
                    case GH_Curve curve when !meshes: args.Display.DrawCurve(curve.Value, wire, 1); break;
                    case GH_Line line when !meshes: args.Display.DrawLine(line.Value, wire, 1); break;
                    case GH_Point point when !meshes: args.Display.DrawPoint(point.Value); break;
                }
            }
        }

        void IGH_ParamFlow.DrawPreview(IGH_PreviewArgs args, bool meshes) => DrawGeometry(args, meshes);

        void IGH_ParamFlow.ClearData() => m_data = new GH_Structure<T>();

        void IGH_ParamFlow.AddData(object data, GH_Path path) => m_data.EnsurePath(path).Add(ConvertData(GooCast.Wrap(data)));

        void IGH_ParamFlow.CollectData()
        {
            ClearRuntimeMessages();
            GH_Structure<T> own = OwnData;
            if (Sources.Count > 0)
            {
                m_data = new GH_Structure<T>();
                foreach (var source in Sources)
                {
                    var data = source.VolatileData;
                    for (int i = 0; i < data.PathCount; i++)
                    {
                        var branch = m_data.EnsurePath(data.get_Path(i));
                        foreach (object item in data.get_Branch(i))
                            branch.Add(ConvertData(item as IGH_Goo));
                    }
                }
            }
            else if (own != null && own.DataCount > 0)
            {
                m_data = new GH_Structure<T>();
                for (int i = 0; i < own.PathCount; i++)
                    m_data.EnsurePath(own.get_Path(i)).AddRange(own.Branches[i]);
            }
            else if (((IGH_ParamFlow)this).OwnerComponent != null)
            {
                m_data = new GH_Structure<T>();
            }
            if (DataMapping == GH_DataMapping.Flatten)
            {
                var flat = new GH_Structure<T>();
                flat.EnsurePath(new GH_Path(0)).AddRange(m_data);
                m_data = flat;
            }
        }

        /// <summary>The goo as this parameter's type: itself, the preferred cast, a new T cast from it, or its own cast.</summary>
        internal T ConvertData(IGH_Goo goo)
        {
            if (goo == null || goo is T)
                return (T)goo;
            T cast = PreferredCast(goo.ScriptVariable());
            if (cast != null)
                return cast;
            if (typeof(T) == typeof(IGH_GeometricGoo) && GH_Convert.ToGeometricGoo(goo) is T geometry)
                return geometry;
            if (!typeof(T).IsAbstract && !typeof(T).IsInterface && typeof(T).GetConstructor(Type.EmptyTypes) != null)
            {
                var fresh = (T)Activator.CreateInstance(typeof(T));
                if (fresh.CastFrom(goo))
                    return fresh;
            }
            if (goo.CastTo(out T target))
                return target;
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Data conversion failed from {goo.TypeName} to {typeof(T).Name}");
            return null;
        }
    }

    public abstract class GH_PersistentParam<T> : GH_Param<T> where T : class, IGH_Goo
    {
        protected GH_PersistentParam(string name, string nickname, string description, string category, string subcategory)
            : base(name, nickname, description, category, subcategory, GH_ParamAccess.item) { }

        public GH_Structure<T> PersistentData { get; private set; } = new GH_Structure<T>();

        internal override GH_Structure<T> OwnData => PersistentData;

        protected abstract GH_GetterResult Prompt_Singular(ref T value);

        protected abstract GH_GetterResult Prompt_Plural(ref List<T> values);

        public override void SetPersistentData(params object[] values)
        {
            PersistentData = new GH_Structure<T>();
            var branch = PersistentData.EnsurePath(new GH_Path(0));
            foreach (var value in values)
                branch.Add(ConvertData(GooCast.Wrap(value)));
            ExpireOwner();
        }

        /// <summary>Writes the persistent (internalised) data: one chunk per item with its path, index and type.</summary>
        public override bool Write(GH_IWriter writer)
        {
            var chunk = writer.CreateChunk("PersistentData");
            int count = 0;
            for (int b = 0; b < PersistentData.PathCount; b++)
            {
                var branch = PersistentData.Branches[b];
                for (int i = 0; i < branch.Count; i++, count++)
                {
                    var itemChunk = chunk.CreateChunk("Item" + count);
                    itemChunk.SetString("Path", PersistentData.get_Path(b).ToString());
                    itemChunk.SetInt32("Index", i);
                    if (branch[i] == null)
                        continue;
                    itemChunk.SetString("Type", branch[i].GetType().AssemblyQualifiedName);
                    branch[i].Write(itemChunk.CreateChunk("Data"));
                }
            }
            chunk.SetInt32("Count", count);
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            var chunk = reader.FindChunk("PersistentData");
            if (chunk != null)
            {
                PersistentData = new GH_Structure<T>();
                int count = chunk.GetInt32("Count");
                for (int n = 0; n < count; n++)
                {
                    var itemChunk = chunk.FindChunk("Item" + n);
                    T item = null;
                    string typeName = null;
                    if (itemChunk.TryGetString("Type", ref typeName))
                    {
                        item = (T)Activator.CreateInstance(Type.GetType(typeName, true), true);
                        item.Read(itemChunk.FindChunk("Data"));
                    }
                    var branch = PersistentData.EnsurePath(GH_Path.Parse(itemChunk.GetString("Path")));
                    branch.Insert(Math.Min(itemChunk.GetInt32("Index"), branch.Count), item);
                }
            }
            return base.Read(reader);
        }
    }

    /// <summary>The parameters the component parameter managers create (text, number, colour, generic, ...).</summary>
    internal sealed class GH_PlainParam<T> : GH_PersistentParam<T> where T : class, IGH_Goo
    {
        public GH_PlainParam(string name, string nickname, string description, GH_ParamAccess access)
            : base(name, nickname, description, "Params", "Primitive")
        {
            Access = access;
        }

        /// <summary>
        /// Every plain parameter reports this one id whatever T is, unlike Grasshopper, where each
        /// parameter type (number, text, colour, ...) has its own component id.
        /// </summary>
        public override Guid ComponentGuid => new Guid("5d0a1c3e-7b21-4f6a-9e52-0c4d2b7f1a00");

        /// <summary>
        /// This cancels at once without asking for anything, unlike Grasshopper, whose set-one and
        /// set-multiple menu items go through these prompts to let the user enter values;
        /// Prompt_Plural below does the same.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref T value) => GH_GetterResult.cancel;

        protected override GH_GetterResult Prompt_Plural(ref List<T> values) => GH_GetterResult.cancel;
    }
}
