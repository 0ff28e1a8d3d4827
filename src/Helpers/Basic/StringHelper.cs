using System;
using System.Collections.Generic;

namespace Zalbedex.Helpers.Basic
{
    public class StringHelper
    {

        public static string GetFormattedValue(double value, int digits)
        {
            // A negative digits value rounds to tens, hundreds and so on. Example: 1234 with
            // digits -2 gives order 100 and result 1200.
            double order = Math.Pow(10, -digits);
            if (digits < 0)
            {
                return (Math.Round(value / order, 0) * order).ToString();
            }
            else return value.ToString($"F{digits}");
        }


        /// <summary>
        /// Returns each original item's position in the sorted order. Duplicates all get the first
        /// matching position, and the sort uses culture-sensitive comparison.
        /// </summary>
        public List<int> SortStringList(List<string> inputList)
        {
            // Make a copy of the input list and sort it
            List<string> sortedList = new List<string>(inputList);
            sortedList.Sort();

            // Create a list to hold the sorted indices
            List<int> sortedIndices = new List<int>();

            // Iterate over the sorted list, find the corresponding index in the original list, and add it to the sorted indices
            foreach (string item in inputList)
            {
                int sortedIndex = sortedList.IndexOf(item);
                sortedIndices.Add(sortedIndex);
            }

            return sortedIndices;
        }


    }
}
