// Stand-in of the host (Grasshopper), not the host: a document of objects and its solution.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Grasshopper.Kernel
{
    public class GH_Document
    {
        private readonly List<IGH_DocumentObject> objects = new List<IGH_DocumentObject>();
        private bool solving;
        private bool solveAgain;

        public delegate void UndoStateChangedEventHandler(object sender, GH_DocUndoEventArgs e);

        public event UndoStateChangedEventHandler UndoStateChanged;

        public IList<IGH_DocumentObject> Objects => objects;

        public GH_PreviewMode PreviewMode { get; set; } = GH_PreviewMode.Shaded;

        /// <summary>
        /// HOST PART: adds an object: its attributes are created (unless it has some) and placed in a free spot,
        /// then AddedToDocument runs. With update a new solution follows.
        /// </summary>
        public bool AddObject(IGH_DocumentObject obj, bool update, int index = -1)
        {
            if (obj == null || objects.Contains(obj))
                return false;
            if (obj.Attributes == null)
            {
                obj.CreateAttributes();
                if (obj.Attributes != null)
                {
                    // Five columns, 200 apart; the new object goes below the others in its column.
                    float x = 50 + 200 * (objects.Count % 5);
                    float y = objects.Select(o => o.Attributes).Where(a => a != null && a.Pivot.X == x).Select(a => a.Bounds.Bottom + 30).DefaultIfEmpty(50).Max();
                    obj.Attributes.Pivot = new PointF(x, y);
                    obj.Attributes.PerformLayout();
                }
            }
            objects.Insert(index < 0 || index > objects.Count ? objects.Count : index, obj);
            if (obj is GH_DocumentObject docObject)
                docObject.Document = this;
            obj.AddedToDocument(this);
            if (update)
                NewSolution(false);
            return true;
        }

        /// <summary>
        /// HOST PART: solves the expired objects (all of them with expireAllObjects) in wire order: sources first, and an
        /// object whose sources were solved is solved again too. New objects start expired; ExpireSolution, AddSource,
        /// SetPersistentData and AddVolatileData expire theirs. A request made while solving runs one more solution afterwards.
        /// </summary>
        public void NewSolution(bool expireAllObjects)
        {
            if (expireAllObjects)
                foreach (var obj in objects.OfType<GH_DocumentObject>())
                    obj.Expired = true;
            if (solving)
            {
                solveAgain = true;
                return;
            }
            solving = true;
            try
            {
                do
                {
                    solveAgain = false;
                    var solved = new Dictionary<object, bool>();
                    foreach (var obj in objects.ToList())
                        Solve(obj, solved);
                } while (solveAgain);
            }
            finally
            {
                solving = false;
            }
        }

        /// <summary>Solves the object if it or anything upstream needs it; true when it was solved in this pass.</summary>
        private static bool Solve(IGH_DocumentObject obj, Dictionary<object, bool> solved)
        {
            if (solved.TryGetValue(obj, out bool done))
                return done;
            solved[obj] = false;
            var inputs = obj is GH_Component component ? component.Params.Input
                : obj is IGH_Param param ? new List<IGH_Param> { param } : new List<IGH_Param>();
            bool upstream = false;
            foreach (var source in inputs.SelectMany(p => p.Sources).ToList())
                upstream |= Solve((IGH_DocumentObject)((IGH_ParamFlow)source).OwnerComponent ?? source, solved);
            if (!(obj is GH_DocumentObject docObject) || !(docObject.Expired || upstream))
                return false;
            docObject.Expired = false;
            if (obj is GH_Component solvable)
                solvable.Solve();
            else if (obj is IGH_ParamFlow flow)
                flow.CollectData();
            return solved[obj] = true;
        }

        /// <summary>HOST PART: raises UndoStateChanged, as a recorded undo or redo would.</summary>
        public void NotifyUndoStateChanged() => UndoStateChanged?.Invoke(this, new GH_DocUndoEventArgs());

        /// <summary>The union of the objects' canvas bounds; of the selected ones only when asked and any is selected.</summary>
        public RectangleF BoundingBox(bool selectedOnly)
        {
            var attributes = objects.Select(o => o.Attributes).Where(a => a != null).ToList();
            if (selectedOnly && attributes.Any(a => a.Selected))
                attributes = attributes.Where(a => a.Selected).ToList();
            if (attributes.Count == 0)
                return RectangleF.Empty;
            return attributes.Select(a => a.Bounds).Aggregate(RectangleF.Union);
        }
    }

    public class GH_DocUndoEventArgs : EventArgs
    {
    }
}
