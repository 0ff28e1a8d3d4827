using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Zalbedex.Components
{
    /// <summary>
    /// Reads component inputs in one call. Missing data, or data that does not convert to T, gives
    /// default(T) (null for nullable types) without a message on the component.
    /// </summary>
    public static class GhDataAccessHelper
    {
        public static T Fetch<T>(IGH_DataAccess DA, IGH_Component component, int index)
        {
            T value = default;
            return DA.GetData(index, ref value) ? value : default;
        }

        /// <summary>
        /// Looks the input up by its Name, so inputs added later through the variable parameter UI
        /// are found wherever they sit. An input that does not exist gives default(T).
        /// </summary>
        public static T Fetch<T>(IGH_DataAccess DA, IGH_Component component, string paramName)
        {
            int index = component.Params.Input.FindIndex(p => p.Name == paramName);
            return index < 0 ? default : Fetch<T>(DA, component, index);
        }

        /// <summary>
        /// An input without data gives an empty tree rather than null, so callers can walk its
        /// branches straight away.
        /// </summary>
        public static GH_Structure<T> FetchTree<T>(IGH_DataAccess DA, IGH_Component component, int index) where T : IGH_Goo
        {
            return DA.GetDataTree(index, out GH_Structure<T> tree) && tree != null ? tree : new GH_Structure<T>();
        }
    }
}
