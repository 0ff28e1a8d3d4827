// Stand-in of the host (Rhino), not the host: a layer, nested under a parent by ParentLayerId.
using System;
using System.Drawing;

namespace Rhino.DocObjects
{
    public class Layer
    {
        public Guid Id { get; internal set; }
        public string Name { get; set; }
        public Guid ParentLayerId { get; set; }
        public Color Color { get; set; } = Color.Black;

        /// <summary>Names from the top level down, joined with "::"; set when the layer is added.</summary>
        public string FullPath { get; internal set; }
    }
}
