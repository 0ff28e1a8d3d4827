// Stand-in of the host (Grasshopper), not the host: the base of everything placed in a document.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;

namespace Grasshopper.Kernel
{
    public abstract class GH_DocumentObject : IGH_DocumentObject
    {
        protected IGH_Attributes m_attributes;

        protected GH_DocumentObject() { }

        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
        }

        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }

        public IGH_Attributes Attributes => m_attributes;

        public abstract Guid ComponentGuid { get; }

        protected virtual Bitmap Icon => null;

        /// <summary>HOST PART: the icon as the host's toolbar reads it.</summary>
        public Bitmap Icon_24x24 => Icon;

        public virtual GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>The document this object was added to (null when in none).</summary>
        internal GH_Document Document { get; set; }

        /// <summary>True until the object is solved, and again once expired.</summary>
        internal bool Expired { get; set; } = true;

        public virtual void CreateAttributes() { }

        public virtual void AddedToDocument(GH_Document document) { }

        public virtual void RemovedFromDocument(GH_Document document) { }

        public virtual void DocumentContextChanged(GH_Document document, GH_DocumentContext context) { }

        /// <summary>Marks the object for the next solution; with recompute its document runs one now.</summary>
        public virtual void ExpireSolution(bool recompute)
        {
            // This only sets the flag, unlike Grasshopper, whose ExpireSolution also clears the
            // object's data and expires the objects downstream; here the document's solve reaches
            // those objects because it solves again anything whose source was solved in the same
            // pass.
            Expired = true;
            if (recompute)
                Document?.NewSolution(false);
        }

        public virtual bool Write(GH_IWriter writer)
        {
            // Only the name and nickname are written, unlike Grasshopper, which also stores the
            // instance id and the description; Read here restores just the nickname.
            writer.SetString("Name", Name);
            writer.SetString("NickName", NickName);
            return true;
        }

        public virtual bool Read(GH_IReader reader)
        {
            string nickName = NickName;
            reader.TryGetString("NickName", ref nickName);
            NickName = nickName;
            return true;
        }

        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click) =>
            Menu_AppendItem(menu, text, click, true);

        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, bool enabled)
        {
            var item = new ToolStripMenuItem(text) { Enabled = enabled };
            if (click != null)
                item.Click += click;
            menu.Items.Add(item);
            return item;
        }
    }

    public abstract class GH_ActiveObject : GH_DocumentObject, IGH_ActiveObject
    {
        private readonly List<(GH_RuntimeMessageLevel Level, string Text)> runtimeMessages = new List<(GH_RuntimeMessageLevel, string)>();

        protected GH_ActiveObject() { }

        protected GH_ActiveObject(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }

        public bool Locked { get; set; }

        public bool MutableNickName { get; set; } = true;

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) => runtimeMessages.Add((level, text));

        /// <summary>The messages of that level added since the last solution started.</summary>
        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) =>
            runtimeMessages.Where(m => m.Level == level).Select(m => m.Text).ToList();

        internal void ClearRuntimeMessages() => runtimeMessages.Clear();

        public virtual void AppendAdditionalMenuItems(ToolStripDropDown menu) { }

        /// <summary>HOST PART: the object's right-click menu as the canvas would show it (its additional items).</summary>
        public ContextMenuStrip BuildContextMenu()
        {
            var menu = new ContextMenuStrip();
            AppendAdditionalMenuItems(menu);
            return menu;
        }

        public override bool Write(GH_IWriter writer)
        {
            writer.SetBoolean("Locked", Locked);
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            bool locked = Locked;
            reader.TryGetBoolean("Locked", ref locked);
            Locked = locked;
            return base.Read(reader);
        }
    }
}
