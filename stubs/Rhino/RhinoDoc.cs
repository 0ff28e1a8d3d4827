// Stand-in of the host (Rhino), not the host: the one document that src/ and the example work on.
using System.Collections.Generic;
using Rhino.DocObjects.Tables;
using Rhino.Display;
using Rhino.Input.Custom;
using Rhino.UI;

namespace Rhino
{
    public class RhinoDoc
    {
        public static RhinoDoc ActiveDoc { get; } = new RhinoDoc();

        public ViewTable Views { get; private set; }
        public ObjectTable Objects { get; private set; }
        public GroupTable Groups { get; private set; }
        public LayerTable Layers { get; private set; }
        public UnitSystem ModelUnitSystem { get; set; }

        /// <summary>Every undo record in the order it was begun; Ended turns true when it is closed.</summary>
        public List<(uint Serial, string Description, bool Ended)> UndoRecords { get; private set; }

        private RhinoDoc()
        {
            Clear();
        }

        private void Clear()
        {
            Views = new ViewTable(this);
            Objects = new ObjectTable();
            Groups = new GroupTable();
            Layers = new LayerTable();
            ModelUnitSystem = UnitSystem.Meters;
            UndoRecords = new List<(uint Serial, string Description, bool Ended)>();
        }

        // HOST PART: empties the document (objects, groups, layers, undo log, units, a fresh view) and
        // drops what the previous run left registered: conduits, mouse callbacks, DrawForeground
        // handlers and the dialog/pick answers. ActiveDoc stays the same instance.
        public static void ResetForTests()
        {
            ActiveDoc.Clear();
            DisplayConduit.DisableAll();
            MouseCallback.DisableAll();
            DisplayPipeline.ClearDrawForeground();
            SaveFileDialog.Answer = null;
            GetPoint.Answer = null;
        }

        public uint BeginUndoRecord(string description)
        {
            var serial = (uint)UndoRecords.Count + 1;
            UndoRecords.Add((serial, description, false));
            return serial;
        }

        public bool EndUndoRecord(uint undoRecordSerialNumber)
        {
            var index = (int)undoRecordSerialNumber - 1;
            if (index < 0 || index >= UndoRecords.Count || UndoRecords[index].Ended) return false;
            UndoRecords[index] = (UndoRecords[index].Serial, UndoRecords[index].Description, true);
            return true;
        }
    }
}
