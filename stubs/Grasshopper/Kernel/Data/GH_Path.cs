// Stand-in of the host (Grasshopper), not the host: a branch address in a data tree, e.g. {0;1}.
using System;
using System.Linq;

namespace Grasshopper.Kernel.Data
{
    public class GH_Path : IEquatable<GH_Path>
    {
        private readonly int[] indices;

        public GH_Path(int index)
        {
            indices = new[] { index };
        }

        public GH_Path(GH_Path other)
        {
            indices = (int[])other.indices.Clone();
        }

        internal GH_Path(int[] indices)
        {
            this.indices = (int[])indices.Clone();
        }

        /// <summary>Reads the form ToString writes, e.g. "{0;1}".</summary>
        internal static GH_Path Parse(string text) =>
            new GH_Path(text.Trim('{', '}', ' ').Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray());

        public bool Equals(GH_Path other) => other != null && indices.SequenceEqual(other.indices);

        public override bool Equals(object obj) => Equals(obj as GH_Path);

        public override int GetHashCode() => indices.Aggregate(17, (hash, i) => hash * 31 + i);

        public override string ToString() => "{" + string.Join(";", indices) + "}";
    }
}
