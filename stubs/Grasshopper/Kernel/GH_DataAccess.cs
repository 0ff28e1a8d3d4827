// Stand-in of the host (Grasshopper), not the host: the data access a component gets per iteration.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// Branches are matched by index and items within them by longest list (a shorter list repeats its last item);
    /// list access hands the whole matched branch and tree access the whole structure. Item outputs go to the path of
    /// the matched branch.
    /// </summary>
    internal class GH_DataAccess : IGH_DataAccess
    {
        private readonly GH_Component component;
        private IList[] branches;
        private int iteration;
        private GH_Path path = new GH_Path(0);

        public GH_DataAccess(GH_Component component)
        {
            this.component = component;
        }

        private List<IGH_Param> Inputs => component.Params.Input;

        public void Iterate(Action solve)
        {
            var matched = Inputs.Where(p => p.Access != GH_ParamAccess.tree).Select(p => p.VolatileData).ToList();
            int branchCount = Math.Max(1, matched.Select(d => d.PathCount).DefaultIfEmpty(0).Max());
            for (int b = 0; b < branchCount; b++)
            {
                branches = Inputs.Select(p => p.Access == GH_ParamAccess.tree ? null
                    : p.VolatileData.PathCount == 0 ? new List<IGH_Goo>()
                    : p.VolatileData.get_Branch(Math.Min(b, p.VolatileData.PathCount - 1))).ToArray();
                path = matched.FirstOrDefault(d => d.PathCount > b)?.get_Path(b) ?? new GH_Path(0);
                int iterations = Math.Max(1, Inputs.Select((p, i) => p.Access == GH_ParamAccess.item ? branches[i].Count : 0).DefaultIfEmpty(0).Max());
                for (iteration = 0; iteration < iterations; iteration++)
                    solve();
            }
        }

        private IEnumerable<object> Current(int index)
        {
            if (index < 0 || index >= Inputs.Count)
                return Enumerable.Empty<object>();
            return branches[index]?.Cast<object>() ?? Inputs[index].VolatileData.AllData(false);
        }

        private object CurrentItem(int index)
        {
            var list = Current(index).ToList();
            return list.Count == 0 ? null : list[Math.Min(iteration, list.Count - 1)];
        }

        public bool GetData<T>(int index, ref T destination)
        {
            // A value that cannot be cast only makes this return false and leaves destination as
            // it was, unlike Grasshopper, which also adds an invalid-cast error message to the
            // component.
            if (!GooCast.TryCast(CurrentItem(index), out T value))
                return false;
            destination = value;
            return true;
        }

        public bool GetData<T>(string name, ref T destination) => GetData(Inputs.FindIndex(p => p.Name == name), ref destination);

        public bool GetDataList<T>(int index, List<T> list)
        {
            var items = Current(index).ToList();
            foreach (var item in items)
            {
                if (GooCast.TryCast(item, out T value))
                    list.Add(value);
                else if (item == null && default(T) == null)
                    list.Add(default);
            }
            return items.Count > 0;
        }

        public bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo
        {
            tree = new GH_Structure<T>();
            if (index < 0 || index >= Inputs.Count)
                return false;
            var data = Inputs[index].VolatileData;
            if (data is GH_Structure<T> same)
            {
                tree = same;
                return true;
            }
            for (int b = 0; b < data.PathCount; b++)
            {
                var branch = tree.EnsurePath(data.get_Path(b));
                foreach (var item in data.get_Branch(b))
                    branch.Add(GooCast.TryCast(item, out T value) ? value : default);
            }
            return true;
        }

        public bool SetData(int index, object data)
        {
            if (index < 0 || index >= component.Params.Output.Count)
                return false;
            ((IGH_ParamFlow)component.Params.Output[index]).AddData(data, path);
            return true;
        }

        public bool SetDataList(int index, IEnumerable data)
        {
            if (index < 0 || index >= component.Params.Output.Count || data == null)
                return false;
            foreach (var item in data)
                SetData(index, item);
            return true;
        }

        public bool SetDataTree(int index, IGH_Structure tree)
        {
            if (index < 0 || index >= component.Params.Output.Count || tree == null)
                return false;
            var output = (IGH_ParamFlow)component.Params.Output[index];
            for (int b = 0; b < tree.PathCount; b++)
                foreach (var item in tree.get_Branch(b))
                    output.AddData(item, tree.get_Path(b));
            return true;
        }
    }
}
