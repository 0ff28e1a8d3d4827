using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalbedex.Extensions
{
    /// <summary>
    /// Extention methods are very useful for
    /// adding idividually required functionalities
    /// to classes without having to make another class
    /// </summary>
    public static class MatrixExtensions
    {

        /// <summary>
        /// To get a specific row from a 2D matrix.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="matrix"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static List<T> GetRow<T>(this T[,] matrix, in int row)
        {
            // Only the upper bound is checked; a negative row throws IndexOutOfRange.
            if (row >= matrix.GetLength(0))
            {
                throw new Exception(string.Format("Tried to look up row {0} but matrix has dimensions {1},{2}", row, matrix.GetLength(0), matrix.GetLength(1)));
            }
            int cols = matrix.GetLength(1);
            T[] result = new T[cols];
            for (int i = 0; i < cols; i++)
            {
                result[i] = matrix[row, i];
            }
            return result.ToList();
        }

        /// <summary>
        /// To extract a colomn from the matix
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="matrix"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static List<T> GetCol<T>(this T[,] matrix, int col)
        {
            // Only the upper bound is checked; a negative column throws IndexOutOfRange.
            if (col >= matrix.GetLength(1))
            {
                throw new Exception(string.Format("Tried to look up column {0} but matrix has dimensions {1},{2}", col, matrix.GetLength(0), matrix.GetLength(1)));
            }
            int rows = matrix.GetLength(0);
            T[] result = new T[rows];
            for (int i = 0; i < rows; i++)
            {
                result[i] = matrix[i, col];
            }
            return result.ToList();
        }

        /// <summary>
        /// To get a table from 3D matrix
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="matrix"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public static T[,] GetTable<T>(this T[,,] matrix, int table)
        {
            // The table is taken along the first dimension, so the result is dimension 1 by
            // dimension 2. The index is not checked.
            int rows = matrix.GetLength(1);
            int cols = matrix.GetLength(2);

            T[,] result = new T[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    result[i, j] = matrix[table, i, j];
                }
            }

            return result;

        }

    }
}
