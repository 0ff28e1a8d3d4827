/*
 * Static hooks that take a dashboard, a display pipeline, a save dialog or a list of items for
 * logo and PDF handling; every body is empty, so each call returns with no effect.
 */
using Rhino.Display;
using Rhino.UI;
using System.Collections.Generic;

namespace Zalbedex.Dashboards
{
    public static class SetLinkLogo
    {
        public static void SetLogo(Dashboard db)
        {
        }

        public static void DrawSprite(Dashboard db, DisplayPipeline dp)
        {
        }

        public static void AppendPdf(SaveFileDialog fd)
        {
        }

        public static void SavePdf(IEnumerable<DashboardItem> dashboardItems, string filePath)
        {
        }
    }

}
