/*
 * Writes dashboard items to a file as CSV, JSON or PDF, chosen by the extension the user picks in
 * a save dialog. ExportDashboardItemDialog asks for the path and dispatches on the lowercased
 * extension to Export2CSV, Export2Json or Export2Pdf. The CSV path flattens each item with its
 * descendants, decides once from the whole set which columns to write, then writes one row per
 * item. The CSV and JSON paths both end in WriteFile.
 */
using Zalbedex.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;
using System.Text;
using System.Text.Json;
using Rhino.UI;
using Rhino;


namespace Zalbedex.Dashboards
{
    internal static class DashboardExport
    {
        /// <summary>
        /// Member names become the CSV header text through ToString, and this order is the column
        /// order.
        /// </summary>
        public enum CSVHeaders
        {
            Name, Description, Value, Target, Units,
        }
        public static void Export2Pdf(IEnumerable<DashboardItem> dashboardItems, string filePath)
        {
            SetLinkLogo.SavePdf(dashboardItems, filePath);
        }
        public static void Export2CSV(IEnumerable<DashboardItem> dashboardItems, string filePath)
        {
            // Each top-level item is followed by what SelectManyRecursive yields over its
            // Children, so rows keep item-then-descendants order.
            var data = new List<DashboardItem>();
            foreach (var dbi in dashboardItems)
            {
                data.Add(dbi);
                data.AddRange(new[] { dbi }.SelectManyRecursive(child => child.Children));
            }

            var csv = new StringBuilder();
            bool wroteName = false;
            // A text column gets a header only when some item has a non-empty value, because
            // SelectMany counts characters; names that are all empty drop the Name column.
            if (data.SelectMany(dbi => dbi.Name).ToList().Count > 0)
            {
                csv.Append(CSVHeaders.Name.ToString());
                wroteName = true;
            }
            bool wroteDescription = false;
            if (data.SelectMany(dbi => dbi.Description).ToList().Count > 0)
            {
                // A non-empty builder means an earlier header was written, so the comma never
                // leads the line.
                if (csv.Length > 0)
                { csv.Append(@","); }
                csv.Append(CSVHeaders.Description.ToString());
                wroteDescription = true;
            }
            bool wroteValue = false;
            // Select keeps one entry per item, so Value is written whenever there is at least one
            // item; with no items the file gets no header at all and is empty.
            if (data.Select(dbi => dbi.Value).ToList().Count > 0)
            {
                if (csv.Length > 0)
                { csv.Append(@","); }
                csv.Append(CSVHeaders.Value.ToString());
                wroteValue = true;
            }
            bool wroteTarget = false;
            // Here SelectMany counts targets, so the column appears if any item has at least one
            // target.
            if (data.SelectMany(dbi => dbi.Targets).ToList().Count > 0)
            {
                if (csv.Length > 0)
                { csv.Append(@","); }
                csv.Append(CSVHeaders.Target.ToString());
                wroteTarget = true;
            }
            bool wroteUnits = false;
            if (data.SelectMany(dbi => dbi.Units).ToList().Count > 0)
            {
                if (csv.Length > 0)
                { csv.Append(@","); }
                csv.Append(CSVHeaders.Units.ToString());
                wroteUnits = true;
            }
            // body
            foreach (var dbi in data)
            {
                // The line break comes before each row, so the header line ends the same way and
                // the file has no trailing newline.
                csv.AppendLine();
                if (wroteName)
                { csv.Append(CsvField(dbi.Name)); }
                if (wroteDescription)
                {
                    // Commas follow the same flags as the header, so every row lines up with it
                    // even when a cell is empty.
                    if (wroteName)
                    { csv.Append(@","); }
                    csv.Append(CsvField(dbi.Description));
                }
                if (wroteValue)
                {
                    if (wroteName || wroteDescription)
                    { csv.Append(@","); }
                    // Numbers are written with the invariant culture, so a decimal comma never
                    // splits a cell.
                    csv.Append(dbi.Value.ToString(CultureInfo.InvariantCulture));
                }
                if (wroteTarget)
                {
                    if (wroteName || wroteDescription || wroteValue)
                    { csv.Append(@","); }
                    // Several targets share one cell, separated by slashes: targets 10 and 20.5
                    // give 10/20.5, and an item with no targets leaves the cell empty.
                    for (int i = 0; i < dbi.Targets.Count; i++)
                    {
                        csv.Append(dbi.Targets[i].Value.ToString(CultureInfo.InvariantCulture));
                        if (i != dbi.Targets.Count - 1)
                        {
                            csv.Append(@"/");
                        }
                    }
                }
                if (wroteUnits)
                {
                    if (wroteName || wroteDescription || wroteValue || wroteTarget)
                    { csv.Append(@","); }
                    csv.Append(CsvField(dbi.Units));
                }
            }
            WriteFile(filePath, csv.ToString());
        }

        /// <summary>
        /// A text with a comma, quote or line break is quoted, its quotes doubled, so it stays one
        /// cell.
        /// </summary>
        private static string CsvField(string text)
        {
            // Null and plain text pass through unchanged, and appending null adds nothing, which
            // leaves an empty cell; for example a"b,c becomes "a""b,c".
            if (text == null || text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0) return text;
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
        public static void Export2Json(IEnumerable<DashboardItem> dashboardItems, string filePath)
        {
            var serOptions = new JsonSerializerOptions()
            {
                WriteIndented = true,
            };
            string json;
            // One item is written as a single JSON object, and several or none as an array.
            if (dashboardItems.Count() == 1)
            { json = JsonSerializer.Serialize(dashboardItems.First(), serOptions); }
            else
            { json = JsonSerializer.Serialize(dashboardItems, serOptions); }
            WriteFile(filePath, json);
        }
        public static void WriteFile(string filePath, string content)
        {
            // Overwrites any existing file at the path.
            File.WriteAllText(filePath, content);
        }
        public static void ExportDashboardItemDialog(DashboardItem dashboardItem)
        {
            // Wraps the single item so both overloads share one dialog path.
            ExportDashboardItemDialog(new[] { dashboardItem });
        }
        public static void ExportDashboardItemDialog(IEnumerable<DashboardItem> dashboardItems)
        {
            var sfd = new SaveFileDialog
            {
                FileName = $"{dashboardItems.Where(it => it != null).First().Name}.json",
                Title = "Set path and name to save dashboards as",
                Filter = "JSON|*.json|CSV|*.csv|All Files|*",
                DefaultExt = "json"
            };
            SetLinkLogo.AppendPdf(sfd);
            if (!sfd.ShowSaveDialog()) { return; }

            // Lowercasing lets names ending in .CSV or .Json match the cases below.
            var ext = Path.GetExtension(sfd.FileName).ToLower();
            var filePath = sfd.FileName;
            switch (ext)
            {
                case @".csv":
                    Export2CSV(dashboardItems, filePath);
                    break;

                case @".json":
                    Export2Json(dashboardItems, filePath);
                    break;

                case @".pdf":
                    Export2Pdf(dashboardItems, filePath);
                    break;

                default:
                    // Any other extension, such as one typed under All Files, throws before
                    // anything is written.
                    throw new NotImplementedException($"{ext} is not supported.");
            }

            // Reached only after an export returned, so a cancelled dialog prints nothing.
            RhinoApp.WriteLine($"Saved dashboard item into {filePath}");
        }

    }
}
