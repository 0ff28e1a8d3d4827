/*
 * Holds dashboard layout settings and the targets attached to dashboard items. DashboardProperties
 * starts from its initializer defaults, and its long constructor overrides only the arguments it
 * does not treat as unset. DashboardTarget carries a named value whose number formatting and units
 * come from its parent item. It also hit-tests against a stored screen rectangle, while JsonIgnore
 * keeps that rectangle and the parent link out of JSON.
 */
using Grasshopper.Kernel;
using Zalbedex.Helpers.Basic;
using Rhino;
using System;
using System.Drawing;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Timers;
using System.Windows.Forms;
namespace Zalbedex.Dashboards
{
    public class DashboardProperties
    {
        public string Name { get; set; } = "";
        public int X { get; set; } = 20;
        public int Y { get; set; } = 30;
        public int Width { get; set; } = 200;
        public double Scale { get; set; } = 1.2;
        public int FontSize { get; set; } = 12;
        public string FontBarDefault => "Arial Rounded MT Bold";
        public string FontBar { get; set; } = "Arial Rounded MT Bold";
        public string FontDescriptionDefault => "Arial Unicode MS"; 
        public string FontDescription { get; set; } = "Arial Unicode MS";
        public int Padding { get; set; } = 2;
        public int LineHeight { get; set; } = 17;
        public int HorizontalOffset { get; set; } = 15;
        public int Frame { get; set; }
        public int TextVerticalOffset { get; set; }
        public bool ShowAllViewPorts { get; set; } = false;
        public bool ShowTargets { get; set; } = true;
        public double BackgroundOpacity { get; set; } = 0.4;
        public Color? BackgroundColorOverride { get; set; }
        public double ExtraPaddingAfterNested { get; set; } = 3.5;
        public bool ShowPinObjects { get; set; } = true;

        /// <summary>
        /// An argument counts as unset when it is null or hits its sentinel: an empty name; a
        /// negative width, scale, fontSize, padding, lineHeight or edgeDistance; exactly -1 for
        /// horizontalOffset; or 0 for textVerticalOffset. Unset values keep the initializer. For
        /// example, width -5 becomes null and Width stays 200, while horizontalOffset -5 is kept as
        /// -5.
        /// </summary>
        public DashboardProperties(
            string name,
            int? width,
            double? scale,
            int? fontSize,
            int? padding,
            int? lineHeight,
            int? horizontalOffset,
            int? edgeDistance,
            int? textVerticalOffset,
            bool? showAllViewPorts,
            bool? showTargets,
            double? backgroundOpacity,
            double? extraPaddingAfterNested,
            string fontBar = null,
            string fontDescription = null,
            bool? showPins = null,
            Color? backgroundColorOverride = null)
        {
            name = string.IsNullOrEmpty(name) ? null : name;
            width = width < 0 ? null : width;
            scale = scale < 0 ? null : scale;
            fontSize = fontSize < 0 ? null : fontSize;
            padding = padding < 0 ? null : padding;
            lineHeight = lineHeight < 0 ? null : lineHeight;
            horizontalOffset = horizontalOffset == -1 ? null : horizontalOffset;
            edgeDistance = edgeDistance < 0 ? null : edgeDistance;
            textVerticalOffset = textVerticalOffset == 0 ? null : textVerticalOffset;

            this.Name = name ?? this.Name;
            this.Width = width ?? this.Width;
            this.Scale = scale ?? this.Scale;
            this.FontSize = fontSize ?? this.FontSize;
            this.Padding = padding ?? this.Padding;
            this.LineHeight = lineHeight ?? this.LineHeight;
            this.HorizontalOffset = horizontalOffset ?? this.HorizontalOffset;
            // Frame is fed from the edgeDistance argument.
            this.Frame = edgeDistance ?? this.Frame;
            this.TextVerticalOffset = textVerticalOffset ?? this.TextVerticalOffset;
            // These fall back to fixed values rather than to the current property; an unset
            // showAllViewPorts gives true, not the initializer's false.
            this.ShowAllViewPorts = showAllViewPorts ?? true;
            this.ShowTargets = showTargets ?? true;
            this.BackgroundOpacity = backgroundOpacity ?? this.BackgroundOpacity;
            this.ExtraPaddingAfterNested = extraPaddingAfterNested ?? 3.5;
            // Font names are copied as given, so null replaces the initial names; FontBarDefault
            // and FontDescriptionDefault still return those names.
            this.FontBar = fontBar;
            this.FontDescription = fontDescription;
            this.ShowPinObjects = showPins ?? true;
            this.BackgroundColorOverride = backgroundColorOverride;
        }

        /// <summary>
        /// Leaves every property at its initializer value.
        /// </summary>
        public DashboardProperties()
        {
        }

        public override string ToString()
        {
            return $"LINK Dashboards Dashboard Settings \"{Name}\"";
        }
    }

    [Serializable]
    public class DashboardTarget
    {
        public double Value { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        /// <summary>
        /// JsonIgnore drops the screen rectangle, the highlight flag and the parent link from JSON
        /// output.
        /// </summary>
        [JsonIgnore] public Rectangle Rectangle { get; set; }
        [JsonIgnore] public bool IsHighlighted { get; set; }
        [JsonIgnore] public DashboardItem Parent { get; set; }

        /// <summary>
        /// Get-only but not ignored, so System.Text.Json writes it. The digits come from the
        /// parent, or 0 when there is none.
        /// </summary>
        public string ValueFormatted => StringHelper.GetFormattedValue(Value, Parent?.Digits ?? 0);
        [JsonIgnore] public string Units => Parent?.Units ?? "";
        public override string ToString()
        {
            return $"DashboardTarget: {Name}, {ValueFormatted} {Units}";
        }

        public DashboardTarget()
        {
        }

        public DashboardTarget(double value)
        {
            Value = value;
        }
        /// <summary>
        /// Hit test against the Rectangle last assigned. The default Rectangle has zero size, so
        /// nothing hits until one is set.
        /// </summary>
        public bool Contains(in int mouseX, in int mouseY)
        {
            return Rectangle.Contains(mouseX, mouseY);
        }
        /// <summary>
        /// An empty name is stored as null, replacing the string.Empty default; new
        /// DashboardTarget("", 5) has Name null and Value 5.
        /// </summary>
        public DashboardTarget(string name, double value)
            : this(value)
        {
            Name = string.IsNullOrEmpty(name) ? null : name;
        }
        /// <summary>
        /// Chains through the name constructor, then applies the same empty-to-null rule to the
        /// description.
        /// </summary>
        public DashboardTarget(string name, string description, double value)
            : this(name, value)
        {
            Description = string.IsNullOrEmpty(description) ? null : description;
        }
    }
}
