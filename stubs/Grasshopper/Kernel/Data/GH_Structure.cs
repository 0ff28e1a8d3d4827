// Stand-in of the host (Grasshopper), not the host: a data tree, lists of goo under branch paths.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
    public interface IGH_Structure
    {
        int PathCount { get; }
        GH_Path get_Path(int index);
        IList get_Branch(int index);
        IEnumerable<IGH_Goo> AllData(bool skipNulls);
    }

    public class GH_Structure<T> : IGH_Structure, IEnumerable<T> where T : IGH_Goo
    {
        /// <summary>
        /// Paths stay in the order they were added in this stub, whereas Grasshopper keeps a
        /// structure's paths sorted.
        /// </summary>
        private readonly List<GH_Path> paths = new List<GH_Path>();
        private readonly List<List<T>> branches = new List<List<T>>();

        public GH_Structure() { }

        public IList<List<T>> Branches => branches;

        public int PathCount => paths.Count;

        /// <summary>Every item on every branch, nulls included.</summary>
        public int DataCount => branches.Sum(b => b.Count);

        public GH_Path get_Path(int index) => paths[index];

        IList IGH_Structure.get_Branch(int index) => branches[index];

        public void Append(T data, GH_Path path) => EnsurePath(path).Add(data);

        public IEnumerable<IGH_Goo> AllData(bool skipNulls) =>
            branches.SelectMany(b => b).Cast<IGH_Goo>().Where(g => !skipNulls || g != null);

        /// <summary>The branch at this path, added (empty) when missing.</summary>
        internal List<T> EnsurePath(GH_Path path)
        {
            int i = paths.IndexOf(path);
            if (i >= 0)
                return branches[i];
            paths.Add(new GH_Path(path));
            branches.Add(new List<T>());
            return branches[branches.Count - 1];
        }

        public IEnumerator<T> GetEnumerator() => branches.SelectMany(b => b).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
