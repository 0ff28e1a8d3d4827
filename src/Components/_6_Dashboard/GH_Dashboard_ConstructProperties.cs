/*
 * Builds a DashboardProperties object from three optional text inputs and a set of sliders and
 * toggles drawn on the component, and sends it out as one generic item. RegisterInputParams
 * registers the text inputs and also creates every control, sorting them into dimension, font and
 * visualization groups that are attached with AddCustomControl. SolveInstance then reads each
 * control's CurrentValue, so those fields must exist before any solution runs. Integer sliders are
 * cast to int, the opacity percentage becomes a fraction, and empty font names become null before
 * everything goes to the DashboardProperties constructor.
 */
using System;
using Grasshopper.Kernel;
using Zalbedex.Dashboards;
using Zalbedex.Resources;
using GHCustomControls;
using System.Drawing;

namespace Zalbedex.Components._6_Dashboard
{
    public class GH_Dashboard_ConstructProperties : Grasshopper_ZalbedexTemplateCustomComponent
    {
        /// <summary>
        /// These control fields are assigned in RegisterInputParams, not in the constructor, and
        /// are read in SolveInstance; until the inputs have been registered they are null.
        /// </summary>
        GHCustomControls.HorizontalSliderDouble scale;
        GHCustomControls.HorizontalSliderInteger width;
        GHCustomControls.HorizontalSliderInteger padding;
        GHCustomControls.HorizontalSliderInteger horizontalOffset;
        GHCustomControls.HorizontalSliderInteger frame;
        GHCustomControls.HorizontalSliderDouble extraPaddingAfterNested;
        GHCustomControls.HorizontalSliderInteger lineHeight;
        GHCustomControls.HorizontalSliderInteger fontSize;
        GHCustomControls.HorizontalSliderInteger textVerticalOffset;
        GHCustomControls.ToggleSwitch viewportSwitch;
        GHCustomControls.ToggleSwitch targetSwitch;
        GHCustomControls.ToggleSwitch pinSwitch;
        GHCustomControls.HorizontalSliderInteger opacity;

        /// <summary>
        /// Containers for the controls above; a control appears on the component only through the
        /// group it was added to.
        /// </summary>
        Group dimensionGroup;
        Group textGroup;
        Group vizGroup;

        public GH_Dashboard_ConstructProperties()
            : base("Dashboard Properties", "Dashboard Properties",
                  "Overrides for the LINK Dashboard setup\n\n\nUI COPYRIGHT NOTICE BELOW:\n" +
                  "Original work Copyright (c) 2021 Sam Sample (sam.sample@example.com)\r\n\r\n" +
                  "Permission is hereby granted, free of charge, to any person obtaining a copy\r\n" +
                  "of this software and associated documentation files (the \"Software\"), to deal\r\n" +
                  "in the Software without restriction, including without limitation the rights\r\n" +
                  "to use, copy, modify, merge, publish, distribute, sublicense, and/or sell\r\n" +
                  "copies of the Software, and to permit persons to whom the Software is\r\n" +
                  "furnished to do so, subject to the following conditions:\r\n\r\n" +
                  "The above copyright notice and this permission notice shall be included in\r\n" +
                  "all copies or substantial portions of the Software.",
                  "LINK Dashboards", Grasshopper_ZalbedexTemplate.ColorScheme.linkEP)
        {
            this.PathToExample = "\\\\fileserver.example\\Sectors\\02-Parametric Design\\_04 IO Development\\04 Grasshopper\\05 Developer\\Dashboards";
            this.PathToGif = "\\\\fileserver.example\\Sectors\\02-Parametric Design\\_04 IO Development\\04 Grasshopper\\05 Developer\\Dashboards\\Dashboard3.gif";
        }

        public override GH_Exposure Exposure
        {
            get { return getExposure(GH_Exposure.secondary); }
        }


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("_Name", "_Name", "Name", GH_ParamAccess.item, string.Empty);
            pManager.AddTextParameter("_BarFont", "_BarFont", "Font for the text on the bar", GH_ParamAccess.item, "");
            pManager.AddTextParameter("_TooltipFont", "_TooltipFont", "Font for the text on the mouseover", GH_ParamAccess.item, "");

            // Makes all three text inputs optional so the component solves with nothing connected;
            // the loop bound is ParamCount, so it only reaches params added before it.
            for (int i = 0; i < pManager.ParamCount; i++) { pManager[i].Optional = true; }

            //Setup controls
            dimensionGroup = new Group("Dimensions", "Set these to change dimensions and measurements of dashboards");
            textGroup = new Group("Fonts", "Set these to change Fonts and font sizes");
            vizGroup = new Group("Vizulation", "Set these to change vizualization options on what to show and hide");
            

            // The numbers follow the order default, minimum, maximum, as the description of
            // extraPaddingAfterNested confirms with its default of 3.5; here scale starts at 1 and
            // is limited to 0.5 through 3.
            scale = new HorizontalSliderDouble("Scale", "Scale of the dashboard",1,0.5f,3);
            width = new HorizontalSliderInteger("Width", "Width of the dashboard", 200, 100, 500);
            padding = new HorizontalSliderInteger("Padding", "Padding is distance between the dashboard items", 3, 0, 50);
            // The range is symmetric, from -200 to 200, so a negative value is valid and is passed
            // through unchanged.
            horizontalOffset = new HorizontalSliderInteger("Horizontal offset", "HorizontalOffset - will offset each time you jump into nested groups.\nSet to negative to offset towards left instead of right.\nThis could be useful for legends etc.", 15, -200, 200);
            frame = new HorizontalSliderInteger("Frame", "Frame offset shows how much from background rectangle that the front rectangle will be offset.", 1, 0,20);
            extraPaddingAfterNested = new HorizontalSliderDouble("Extra Padding After Nested", "Extra padding after a nested group.\nThis number will be multiplied with the standard padding.\nDefault is 3.5\nSet to 0 for no extra spacing after nested groups", 3.5, 0, 10);

            // Controls are added to their group before the groups are attached at the end of this
            // method.
            dimensionGroup.Add(scale);
            dimensionGroup.Add(width);
            dimensionGroup.Add(padding);
            dimensionGroup.Add(horizontalOffset);
            dimensionGroup.Add(frame);
            dimensionGroup.Add(extraPaddingAfterNested);


            lineHeight = new HorizontalSliderInteger("Line Height", "Lineheight is the vertical distance allocated for each dashboard item", 17, 10, 40);
            fontSize = new HorizontalSliderInteger("Font size", "Font size of the text", 12, 10, 40);
            textVerticalOffset = new HorizontalSliderInteger("Text Vertical Offset", "Vertical offset for the text to align it correctly", 0, -20, 20);

            textGroup.Add(fontSize);
            textGroup.Add(lineHeight);
            textGroup.Add(textVerticalOffset);

            viewportSwitch = new ToggleSwitch("All viewports", "Show on all viewports?", false);
            targetSwitch = new ToggleSwitch("Show Targets", "Show targets will show all targets nested to the items", true);
            pinSwitch = new ToggleSwitch("Enable pins", "Shows the small rectangles that enables you to pin geometry", true);
            // An integer percentage from 0 to 100 with a "%" suffix; SolveInstance converts it to
            // a 0–1 fraction.
            opacity = new HorizontalSliderInteger("Background opacity", "Opacity of the background rectangle inside each dashboard item", 40, 0, 100, "%");

            vizGroup.Add(viewportSwitch);
            vizGroup.Add(pinSwitch);
            vizGroup.Add(targetSwitch);
            vizGroup.Add(opacity);


            // Only the three groups are attached, so each control is shown through its group.
            AddCustomControl(this.dimensionGroup);
            AddCustomControl(this.textGroup);
            AddCustomControl(this.vizGroup);


        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Properties", "Properties", "Properties", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Inputs are fetched by parameter name, so these strings must match the names
            // registered above.
            string name = GhDataAccessHelper.Fetch<string>(DA, this, "_Name");

            string barFont = GhDataAccessHelper.Fetch<string>(DA, this, "_BarFont");
            string tooltipFont = GhDataAccessHelper.Fetch<string>(DA, this, "_TooltipFont");
            // The registered default is an empty string, so an unconnected font input arrives as
            // "" and is turned into null here; the constructor therefore receives null, not an
            // empty font name.
            if (string.IsNullOrEmpty(barFont)) { barFont = null; }
            if (string.IsNullOrEmpty(tooltipFont)) { tooltipFont = null; }

            // Floating division below turns the percentage into a fraction, for example 40 becomes
            // 0.4 and 100 becomes 1.0.
            int opacityAsInt = (int)opacity.CurrentValue;

            // Arguments are positional, so their order must match the DashboardProperties
            // constructor; scale and extraPaddingAfterNested stay double while the integer sliders
            // are cast to int.
            var dashboardProperties = new DashboardProperties(
                name,
                (int)width.CurrentValue,
                scale.CurrentValue,
                (int)fontSize.CurrentValue,
                (int)padding.CurrentValue,
                (int)lineHeight.CurrentValue,
                (int)horizontalOffset.CurrentValue,
                (int)frame.CurrentValue,
                (int)textVerticalOffset.CurrentValue,
                viewportSwitch.CurrentValue,
                targetSwitch.CurrentValue,
                opacityAsInt / 100.0,
                extraPaddingAfterNested.CurrentValue,
                barFont,
                tooltipFont,
                pinSwitch.CurrentValue
                );


            // The single output at index 0 carries the whole properties object.
            DA.SetData(0, dashboardProperties);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get { return Icons.DashboardSettings; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("1337a08e-7b25-4c10-9c12-62af258aafe9"); }
        }
    }
}
