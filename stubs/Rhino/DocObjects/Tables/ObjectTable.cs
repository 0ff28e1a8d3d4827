// Stand-in of the host (Rhino), not the host: the document's objects, listable by tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.DocObjects.Tables
{
    public class ObjectTable : IEnumerable<RhinoObject>
    {
        private readonly List<RhinoObject> objects = new List<RhinoObject>();

        internal ObjectTable()
        {
        }

        public int Count => objects.Count;

        /// <summary>Guid.Empty when there is no geometry, as nothing is added then.</summary>
        public Guid Add(GeometryBase geometry, ObjectAttributes attributes)
        {
            if (geometry == null) return Guid.Empty;
            var obj = new RhinoObject(Guid.NewGuid(), geometry, attributes?.Duplicate() ?? new ObjectAttributes());
            objects.Add(obj);
            return obj.Id;
        }

        public Guid AddTextDot(TextDot dot, ObjectAttributes attributes)
        {
            return Add(dot, attributes);
        }

        public RhinoObject Find(Guid objectId)
        {
            return objects.FirstOrDefault(o => o.Id == objectId);
        }

        /// <summary>Returns how many objects were selected before.</summary>
        public int UnselectAll()
        {
            var count = 0;
            foreach (var obj in objects)
            {
                if (obj.IsSelected(false) != 0) count++;
                obj.Select(false);
            }
            return count;
        }

        public IEnumerator<RhinoObject> GetEnumerator() => objects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
