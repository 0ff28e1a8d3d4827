// Stand-in of the host (Rhino), not the host: an object of the document.
using System;
using Rhino.Geometry;

namespace Rhino.DocObjects
{
    public class RhinoObject
    {
        internal RhinoObject(Guid id, GeometryBase geometry, ObjectAttributes attributes)
        {
            Id = id;
            Geometry = geometry;
            Attributes = attributes;
        }

        public Guid Id { get; }
        public GeometryBase Geometry { get; }
        public ObjectAttributes Attributes { get; }

        private bool selected;

        /// <summary>Returns 1 when the object ends up selected, 0 when not.</summary>
        public int Select(bool on)
        {
            selected = on;
            return selected ? 1 : 0;
        }

        // HOST PART: 1 when selected, 0 when not (tests read the selection).
        public int IsSelected(bool checkSubObjects)
        {
            return selected ? 1 : 0;
        }
    }
}
