/*
 * Provides the base class for this plugin's Grasshopper components and the attributes class that
 * draws them. The base constructor adds a "LINK" prefix to names, puts components in the "LINK
 * Dashboards" tab and stores a colour scheme. CreateAttributes attaches the custom attributes. On
 * each draw of the Objects channel, they read DisplayColor, and for linkEP they swap the static
 * GH_Skin palettes, draw, then restore the palettes. The template also holds a preview window that
 * shows a GIF scaled to fit and opens an example file or folder when clicked.
 */
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using System;
using System.Drawing;
using Grasshopper.Kernel.Graphs;

namespace Zalbedex
{

    /// <summary>
    /// Draws Grasshopper_ZalbedexTemplate components with the linkEP colour scheme when their
    /// DisplayColor asks for it. Otherwise it draws them the standard way.
    /// </summary>
    public class Grasshopper_ZalbedexAttributes : GH_ComponentAttributes
    {
        /// <summary>
        /// The owner cast to the template type, kept so Render can read DisplayColor on every draw.
        /// </summary>
        private Grasshopper_ZalbedexTemplate component;

        public Grasshopper_ZalbedexAttributes(IGH_Component component) : base(component)
        {
            // The owner is expected to be a Grasshopper_ZalbedexTemplate, as CreateAttributes
            // passes this.
            this.component = component as Grasshopper_ZalbedexTemplate;
        }

        /// <summary>
        /// Only the Objects channel is recoloured; every other channel goes straight to the base
        /// renderer.
        /// </summary>
        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            //Modify official channel tag.
            if (channel == GH_CanvasChannel.Objects)
            {
                if (component.DisplayColor == Grasshopper_ZalbedexTemplate.ColorScheme.linkEP) 
                {
                    // GH_Skin palettes are static and shared by every object on the canvas, so the
                    // originals are saved here and put back after drawing; without that, later
                    // components would also be drawn in linkEP colours.
                    var initialNormalStandard = Grasshopper.GUI.Canvas.GH_Skin.palette_normal_standard;
                    var initialNormalSelected = Grasshopper.GUI.Canvas.GH_Skin.palette_normal_selected;

                    var initialHiddenStandard = Grasshopper.GUI.Canvas.GH_Skin.palette_hidden_standard;
                    var initialHiddenSelected = Grasshopper.GUI.Canvas.GH_Skin.palette_hidden_selected;

                    // Offsets added to each colour channel; for example, the selected colour
                    // becomes (134, 130, 107) from 124, 140, 97.
                    int rShift = 10;
                    int gShift = -10;
                    int bShift = 10;


                    GH_Skin.palette_normal_standard = new GH_PaletteStyle(
                        System.Drawing.Color.FromArgb(255,
                        System.Drawing.Color.DarkKhaki.R,
                        System.Drawing.Color.DarkKhaki.G + gShift,
                        System.Drawing.Color.DarkKhaki.B + bShift)
                        ); // Khaki

                    GH_Skin.palette_normal_selected = new GH_PaletteStyle(
                        System.Drawing.Color.FromArgb(255, 
                        124 + rShift,
                        140 + gShift,
                        97 + bShift)
                        ); // Olive

                    // Takes a further 40 off each channel, giving (138, 126, 123) for hidden,
                    // unselected components.
                    GH_Skin.palette_hidden_standard = new GH_PaletteStyle(
                        System.Drawing.Color.FromArgb(255,
                        168 + rShift - 40,
                        176 + gShift - 40,
                        153 + bShift - 40)
                        ); // Olive - hidden

                    // DarkOliveGreen is (85, 107, 47), so the shifted colour is (95, 97, 57).
                    GH_Skin.palette_hidden_selected = new GH_PaletteStyle(
                        System.Drawing.Color.FromArgb(255,
                        System.Drawing.Color.DarkOliveGreen.R + rShift,
                        System.Drawing.Color.DarkOliveGreen.G + gShift,
                        System.Drawing.Color.DarkOliveGreen.B + bShift)
                        );  // DarkOliveGreen

                    // The base renderer draws the component with the swapped palettes in place.
                    base.Render(canvas, graphics, channel);

                    Grasshopper.GUI.Canvas.GH_Skin.palette_normal_standard = initialNormalStandard;
                    Grasshopper.GUI.Canvas.GH_Skin.palette_normal_selected = initialNormalSelected;

                    Grasshopper.GUI.Canvas.GH_Skin.palette_hidden_standard = initialHiddenStandard;
                    Grasshopper.GUI.Canvas.GH_Skin.palette_hidden_selected = initialHiddenSelected;
                    

                    // Returns early so the base renderer is not called a second time with the
                    // standard palettes.
                    return;
                }
            }
            // Standard scheme, or a channel other than Objects: drawn with the unchanged skin.
            base.Render(canvas, graphics, channel);
        }
    }


    /// <summary>
    /// Abstract base for the plugin's components; subclasses supply inputs, outputs and
    /// SolveInstance, and may set PathToExample and PathToGif for the preview window.
    /// </summary>
    public abstract class Grasshopper_ZalbedexTemplate : GH_Component
    {
        

        //The color schems for different types of components.
        public enum ColorScheme
        {
            standard,
            linkEP,
        }

        //The different phases a component can be in. In order to triffer different functionality in components.
        public enum LinkPhase
        {
            Release,
            Internal,
            Beta,
        }



        #region fields

        public GH_Exposure getExposure(GH_Exposure exposure)
        {
            return exposure;
        }
        public GH_Exposure getExposure()
        {
            return base.Exposure;
        }

        /// <summary>
        /// Reports the exposure that GH_Component itself gives, read through getExposure().
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return getExposure(); } //Returns the exposure of the component.
        }

        //Used for external access to resources.
        public string PathToExample { get; set; }
        public string PathToGif { get; set; }

        //The icon shown in the gh canvas.
        protected override Bitmap Icon => Zalbedex.Resources.Icons.ZalbedexIconTwo;

        /// <summary>
        /// Set by the constructor and read by Grasshopper_ZalbedexAttributes on every render to
        /// pick the palette.
        /// </summary>
        public ColorScheme DisplayColor { get; set; }

        #endregion fields


        public Grasshopper_ZalbedexTemplate() { }

        public Grasshopper_ZalbedexTemplate(string name, string nickname, string description, string subcategory = "Misc", ColorScheme colorScheme = ColorScheme.standard, LinkPhase phase = LinkPhase.Release, string copyright = "") : 
                    base("LINK " + name, "LINK" + nickname, description + Zalbedex.Setup.Config.LINKSuffix(copyright), "LINK Dashboards", subcategory) 
        {

            DisplayColor = colorScheme;
        }

        #region IndividuelMethods

        /// <summary>
        /// Created by PreviewPopupWindow and closed by OpenExample, so both methods share this
        /// reference.
        /// </summary>
        private System.Windows.Forms.Form previewForm;
        private void OpenExample(object sender, EventArgs e)
        {
            // A file is opened in Explorer with "/select" so that it is highlighted; a directory
            // is opened directly. If the path exists as neither, nothing is launched, but the form
            // is still closed.
            if (System.IO.File.Exists(PathToExample) || System.IO.Directory.Exists(PathToExample))
            {
                if (System.IO.File.Exists(PathToExample))
                {
                    var argument = "/select, \"" + PathToExample + "\"";
                    System.Diagnostics.Process.Start("explorer.exe", argument);
                }
                else
                {
                    System.Diagnostics.Process.Start(PathToExample);
                }

            }
            // Closing the form ends the ShowDialog call in PreviewPopupWindow, so one click both
            // opens the example and dismisses the popup; the null checks cover calls made when no
            // form has been created.
            previewForm?.Close();
            previewForm?.Dispose();
        }
        private void PreviewPopupWindow(object sender, EventArgs e)
        {
            // With no GIF to show, it skips the window and opens the example directly.
            if (PathToGif == null || !System.IO.File.Exists(PathToGif))
            {
                OpenExample(new object(), new EventArgs());
                return;
            }

            previewForm = new System.Windows.Forms.Form();

            var image = System.Drawing.Image.FromFile(PathToGif);

            Size newSize = image.Size;

            // The second check works on the size after the first, so both limits hold. For
            // example, 1600x1400 becomes 685x600 and 2000x700 becomes 800x280. Integer division
            // truncates.
            if (image.Size.Width > 800)
            {
                newSize.Width = 800;
                newSize.Height = image.Size.Height * 800 / image.Size.Width;
            }

            if (newSize.Height > 600)
            {
                newSize.Width = newSize.Width * 600 / newSize.Height;
                newSize.Height = 600;
            }


            // The resized bitmap only sets the form size; the picture box shows the original image
            // stretched to fill.
            Bitmap resized = new Bitmap(image, newSize);
            previewForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

            // The extra 50 pixels of height hold the button docked at the bottom.
            previewForm.ClientSize = resized.Size + new Size(0, 50);
            resized.Dispose();


            var pictureBox = new System.Windows.Forms.PictureBox
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                Image = image,
                SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage,
            };

            var button = new System.Windows.Forms.Button
            {
                Location = new Point(0, 200),
                Size = new Size(50, 50),
                Dock = System.Windows.Forms.DockStyle.Bottom,
                Text = "Open example file",
            };

            button.Click += OpenExample;
            pictureBox.Click += OpenExample;

            previewForm.Controls.Add(pictureBox);
            previewForm.Controls.Add(button);

            previewForm.Text = "Click the image to open example";
            // ShowDialog blocks until the form closes, either by the user or through OpenExample,
            // and only then is the image disposed.
            previewForm.ShowDialog();
            image.Dispose();
        }

        #endregion IndividuelMethods

        #region Necesary methods we can't touch
        /// <summary>
        /// Here we make sure to attach a special attributes class to the component so it will display correctly.
        /// </summary>
        public override void CreateAttributes()
        {
            // Makes every subclass draw through Grasshopper_ZalbedexAttributes, which applies
            // DisplayColor.
            m_attributes = new Grasshopper_ZalbedexAttributes(this);
        }


        #endregion Necesary methods we can't touch


    }
}
