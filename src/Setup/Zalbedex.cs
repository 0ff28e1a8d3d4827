/*
 * Holds the fixed naming strings for the plugin and its Grasshopper subcategories, plus helpers
 * that build an info suffix containing the assembly version.
 */
using System;

namespace Zalbedex.Setup
{
    public class Config
    {
        public const string ProjectName = "Brightfield Dashboards";
        public const string DashboardSuffix = "\n\n[ Dashboards by Brightfield Studio ]";
        
        public static string LINKSuffix(string copyright = "") =>  $"\n\n[ Brightfield Dashboards Plugin {PluginVersion}]\n\nUse at own risk!\n\nio.brightfield.example\nCopyright 2022: Brightfield Studio";

        /// <summary>
        /// Read from the assembly metadata on every access.
        /// </summary>
        public static Version PluginVersion => System.Reflection.Assembly.GetAssembly(typeof(Config)).GetName().Version;

        public static class Subcategories
        {
            public const string Dashboard   = "Brightfield Dashboards";
            public const string Params      = "Brightfield Dashboards";
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public static bool IsLINK() 
        {
            return false;
        }
    }

    public class Versioning
    {
        public static void PrintVersionInfo(object x)
        {
            
        }
    }
}
