using System;
using System.Collections.Generic;

namespace Elvevik.Sorts
{
    /// <summary>
    /// A stable in-place insertion sort (cheap on lists that are nearly in order, as race positions are frame to frame).
    /// </summary>
    public static class InsertionSort
    {
        public static void Sort<T>(List<T> list, Comparison<T> comparison)
        {
            for (int i = 1; i < list.Count; i++)
            {
                T item = list[i];
                int j = i - 1;
                while (j >= 0 && comparison(list[j], item) > 0)
                {
                    list[j + 1] = list[j];
                    j--;
                }
                list[j + 1] = item;
            }
        }
    }
}
