/*
 * Runs at load priority, giving the "LINK Dashboards" tab an icon and the symbol 'L', then tells
 * Grasshopper to continue loading.
 */
using Grasshopper;
using Grasshopper.Kernel;

namespace Zalbedex
{
  public class PufferfishCategoryIcon : GH_AssemblyPriority
  {
    public override GH_LoadingInstruction PriorityLoad()
    {
      
      Instances.ComponentServer.AddCategoryIcon("LINK Dashboards", Resources.Icons.ZalbedexIconTwo);
      Instances.ComponentServer.AddCategorySymbolName("LINK Dashboards", 'L');
      return GH_LoadingInstruction.Proceed;

    }
  }









}
