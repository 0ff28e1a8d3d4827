/*
 * Supplies colours in three ways. The first is a red-to-yellow-to-lime gradient chosen by
 * percentage, built by linear interpolation of the RGB channels. The second is a fixed public
 * list. The third is a palette of fourteen muted colours, read either as a predefined group sized
 * by count or one at a time through a static index. That index is shared by every caller, so calls
 * to GetNextColor and ResetColorIndex interleave.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Zalbedex.Helpers.Basic
{
    public static class ColorHelper
    {
        public static System.Drawing.Color GetStandardRainbow(int percentage)
        {
            if (percentage < 0 || percentage > 100)
            {
                throw new System.ArgumentOutOfRangeException("percentage must be 0..100");
            }
            // Below 50 the colour runs from red to yellow, and from 50 on it runs from yellow to
            // lime. For example, 25 gives fraction 0.5 between (255,0,0) and (255,255,0). That is
            // (255,127.5,0), which rounds to (255,128,0). 50 gives pure yellow.
            if (percentage < 50)
            {
                return Interpolate(Color.Red, Color.Yellow, percentage / 50d);
            }
            return Interpolate(Color.Yellow, Color.Lime, (percentage - 50) / 50d);
        }

        public static System.Drawing.Color Interpolate(Color color1, Color color2, double fraction)
        {
            // The fraction must lie within 0 to 1 inclusive or an exception is thrown.
            if (fraction < 0d || fraction > 1d)
            {
                throw new System.ArgumentOutOfRangeException("percentage must be 0..100");
            }
            double r = ColorHelper.Interpolate(color1.R, color2.R, fraction);
            double g = ColorHelper.Interpolate(color1.G, color2.G, fraction);
            double b = ColorHelper.Interpolate(color1.B, color2.B, fraction);
            // Each channel is rounded to the nearest integer. The three-argument FromArgb gives
            // alpha 255, so the inputs' alpha values are not blended.
            return Color.FromArgb((int)System.Math.Round(r), (int)System.Math.Round(g), (int)System.Math.Round(b));
        }

        private static double Interpolate(double d1, double d2, double fraction)
        {
            // A fraction of 0 returns d1 and a fraction of 1 returns d2.
            return d1 + (d2 - d1) * fraction;
        }


        /// <summary>
        /// Seventeen entries: twelve distinct colours, then the first five repeated. Nothing in
        /// this class reads this list.
        /// </summary>
        public static List<Color> Colors { get; set; } = new List<Color>()
        {
            Color.LightBlue,
            Color.LightCoral,
            Color.LightCyan,
            Color.LightPink,
            Color.LightGreen,
            Color.MediumAquamarine,
            Color.MediumBlue,
            Color.MediumOrchid,
            Color.MediumSeaGreen,
            Color.MediumPurple,
            Color.MediumTurquoise,
            Color.MediumVioletRed,
            Color.LightBlue,
            Color.LightCoral,
            Color.LightCyan,
            Color.LightPink,
            Color.LightGreen
        };

        /// <summary>
        /// To allow adding of colour to different layers
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public static List<Color> GetColors(int count = 10)
        {
            var list = new List<Color>();

            // Counts 0 to 14 pick the matching row of _colorGroups, which has rows 0 through 14.
            // For example, count 3 gives _colors[6], _colors[5], _colors[2], and count 0 gives an
            // empty list.
            if (count <= _colors.GetLength(0))
            {
                for (int i = 0; i < _colorGroups[count].Length; i++)
                {
                    list.Add(_colors[_colorGroups[count][i]]);
                }
            }
            else
            {
                // If count is bigger than defined groups, just cellect them all;
                for (int i = 0; i < _colorGroups[14].Length; i++)
                {
                    // For counts above 14 the loop runs fourteen times, so it returns all fourteen
                    // palette colours in array order whatever count was asked for.
                    list.Add(_colors[i % _colors.GetLength(0)]);
                }

            }

            return list;

        }

        /// <summary>
        /// To allow grouping of colours into different categories
        /// </summary>
        /// <returns></returns>
        public static Color GetNextColor()
        {
            // The post-increment moves the shared index forward on every call, and the modulo
            // wraps it. An index of 15 returns _colors[1] and leaves the index at 16.
            return _colors[colorIndex++ % _colors.Length];
        }

        public static void ResetColorIndex(int index = 0)
        {
            // Sets the position GetNextColor will read next. Any integer is accepted, and wrapping
            // happens on read.
            colorIndex = index;
        }

        private static int colorIndex = 0;
        /// <summary>
        /// Fourteen opaque colours. They are indexed by _colorGroups and wrapped by GetNextColor.
        /// </summary>
        private static Color[] _colors = new Color[] {
            Color.FromArgb(255, 153, 128, 119),
            Color.FromArgb(255, 199, 151, 129),
            Color.FromArgb(255, 187, 167, 137),
            Color.FromArgb(255, 205, 197, 177),
            Color.FromArgb(255, 224, 222, 197),
            Color.FromArgb(255, 194, 207, 179),
            Color.FromArgb(255, 173, 183, 167),
            Color.FromArgb(255, 160, 167, 159),
            Color.FromArgb(255, 140, 144, 145),
            Color.FromArgb(255, 62, 85, 100),
            Color.FromArgb(255, 106, 119, 134),
            Color.FromArgb(255, 150, 151, 170),
            Color.FromArgb(255, 111, 85, 101),
            Color.FromArgb(255, 128, 106, 109),
        };
        /// <summary>
        /// Row n holds n indices into _colors, giving an ordered selection of n colours for
        /// GetColors(n).
        /// </summary>
        private static int[][] _colorGroups = new int[][] {
            new int[] { },
            new int[] { 4 },
            new int[] { 6, 2 },
            new int[] { 6, 5, 2 },
            new int[] { 6, 5, 2, 0 },
            new int[] { 10, 6, 1, 4, 0 },
            new int[] {  12, 9, 6, 1, 4, 0 },
            new int[] {  12, 10, 9, 5, 1, 4, 0 },
            new int[] {  12, 10, 8, 7, 5, 1, 4, 0 },
            new int[] {  12, 10, 8, 7, 5, 4, 1, 3, 0 },
            new int[] {  12, 11, 10, 8, 7, 5, 4, 1, 3, 0 },
            new int[] {  12, 11, 10, 8, 7, 5, 4, 1, 3, 0, 13 },
            new int[] {  12, 11, 10, 8, 7, 5, 4, 1, 2, 3, 0, 13 },
            new int[] {  12, 11, 10, 9, 8, 7, 5, 4, 1, 2, 3, 0, 13 },
             new int[] {  12, 11, 10, 9, 8, 7, 6, 5, 4, 1, 2, 3, 0, 13 },

        };


    }
}
