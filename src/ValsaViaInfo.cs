using Grasshopper.Kernel;
using System;
using System.Drawing;


namespace Zalbedex
{
  /// <summary>
  /// Assembly metadata that Grasshopper shows for this library.
  /// </summary>
  public class ValsaViaInfo : GH_AssemblyInfo
  {
    public override string Name
    {
      get
      {
        return "ValsaVia";
      }
    }
    public override Bitmap Icon
    {
      get
      {
        //Return a 24x24 pixel bitmap to represent this GHA library.
        return Zalbedex.Resources.Icons.ZalbedexIconTwo;
      }
    }
    public override string Description
    {
      get
      {
        //Return a short string describing the purpose of this GHA library.
        return "Dashboards for your grasshopper definitions. By Northbay Studio (C) 2022";
      }
    }
    /// <summary>
    /// Grasshopper identifies the library by this Guid. It must stay constant, or the library is
    /// treated as a different assembly.
    /// </summary>
    public override Guid Id
    {
      get
      {
        return new Guid("2D70452A-2529-4B22-8234-6419F48EB34A");
      }
    }

    public override string AuthorName
    {
      get
      {
        //Return a string identifying you or your company.
        return "Northbay Digital";
      }
    }
    public override string AuthorContact
    {
      get
      {
        //Return a string representing your preferred contact details.
        return "Zalbedex plugin by Northbay Studio's digital department, Northbay Digital.";
      }
    }
  }
}
