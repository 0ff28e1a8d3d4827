// Stand-in of the host (Grasshopper), not the host: the integer parameter.
using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
    public class Param_Integer : GH_PersistentParam<GH_Integer>
    {
        public Param_Integer()
            : base("Integer", "Int", "Contains a collection of integer numbers", "Params", "Primitive") { }

        public override Guid ComponentGuid => new Guid("5d0a1c3e-7b21-4f6a-9e52-0c4d2b7f1a01");

        /// <summary>
        /// Always cancels; Grasshopper's own prompts for integers in Rhino.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref GH_Integer value) => GH_GetterResult.cancel;

        protected override GH_GetterResult Prompt_Plural(ref List<GH_Integer> values) => GH_GetterResult.cancel;
    }
}
