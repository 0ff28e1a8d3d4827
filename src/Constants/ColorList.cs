/*
 * Supplies chart colours from a fixed 14-entry palette, either as a whole set sized to a requested
 * count through hand-picked index groups, or one at a time through a shared rotating counter.
 * GetNextColor and ResetColorIndex share the static colorIndex, so callers that want a repeatable
 * sequence reset it first.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Zalbedex.Constants
{
    public static class ColorList 
    {
        private static int colorIndex = 0;

        /// <summary>
        /// Public, settable list of named colours, separate from the palette the methods below draw
        /// from; its last five entries repeat its first five.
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
            Color.LightGreen,
        };

        /// <summary>
        /// Palette the methods below index into; its length of 14 sets both the GetColors cutoff
        /// and the GetNextColor cycle.
        /// </summary>
        private static Color[] _colors = 
        {
            Color.FromArgb(255, 153, 128,119),
            Color.FromArgb(255, 199, 151,129),
            Color.FromArgb(255, 187, 167,137),
            Color.FromArgb(255, 205, 197,177),
            Color.FromArgb(255, 224, 222,197),
            Color.FromArgb(255, 194, 207,179),
            Color.FromArgb(255, 173, 183,167),
            Color.FromArgb(255, 160, 167,159),
            Color.FromArgb(255, 140, 144,145),
            Color.FromArgb(255, 62 , 85 ,100),
            Color.FromArgb(255, 106, 119,134),
            Color.FromArgb(255, 150, 151,170),
            Color.FromArgb(255, 111, 85 ,101),
            Color.FromArgb(255, 128, 106, 109),
        };

        /// <summary>
        /// Row k lists k palette indices to use when k colours are requested, so row 0 is empty and
        /// row 14 uses every entry once; the order within a row is the order of the returned
        /// colours.
        /// </summary>
        private static int[][] _colorGroups = 
        {
            new int [] { },
            new int [] { 4 },
            new int [] {6,2 },
            new int [] {6,5,2 },
            new int [] { 6, 5, 2, 0 },
            new int [] { 10, 6, 1, 4, 0 },
            new int [] { 12, 9, 6, 1, 4, 0 },
            new int [] { 12, 10, 9, 5, 1, 4, 0 },
            new int [] { 12, 10, 8, 7, 5, 1, 4, 0 },
            new int [] { 12, 10, 8, 7, 5, 4, 1, 3, 0 },
            new int [] { 12, 11, 10, 8, 7, 5, 4, 1, 3, 0 },
            new int [] { 12, 11, 10, 8, 7, 5, 4, 1, 3, 0, 13},
            new int [] { 12, 11, 10, 8, 7, 5, 4, 1, 2, 3, 0, 13},
            new int [] { 12, 11, 10, 9, 8, 7, 5, 4, 1, 2, 3, 0, 13},
            new int [] { 12, 11, 10, 9, 8, 7, 6, 5, 4, 1, 2, 3, 0, 13}

        };


        public static List<Color> GetColors(int count = 10)
        {
            List<Color> l = new List<Color>();

            // Counts from 0 to 14 have a matching group, and a negative count reaches
            // _colorGroups[-1] and throws. For example, count 3 picks palette indices 6, 5 and 2
            // in that order.
            if (count <= _colors.GetLength(0))
            {
                for (int i = 0; i < _colorGroups[count].Length; i++)
                {
                    l.Add(_colors[_colorGroups[count][i]]);
                }
            }
            else 
            {
                // Above 14 the result is the 14 palette colours in array order, so the list never
                // grows past 14 entries whatever count is passed.
                for (int i = 0; i < _colorGroups[14].Length; i++)
                {
                    l.Add(_colors[i% _colors.GetLength(0)]); 
                }
            }

            return l;
        }

        public static Color GetNextColor()
        {
            // Post-increment returns the current slot and then advances, so after a reset to 0 the
            // calls yield entries 0, 1 … 13 and then wrap back to 0.
            return _colors[colorIndex++ % _colors.Length];                
        }

        public static void ResetColorIndex(int index = 0)
        {
            // Any int is accepted; 16 makes the next colour _colors[2] because 16 mod 14 is 2,
            // while a negative value gives a negative index and the next GetNextColor throws.
            colorIndex = index;
        }
    }
}
