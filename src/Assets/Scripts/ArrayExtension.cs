/*
 * Array helpers built on LINQ and Unity's random numbers. The two filters return new arrays and
 * leave the input unchanged, while the shuffle reorders the given array in place.
 */
using System.Collections.Generic;
using System.Linq;

public static class ArrayExtension
{
    public static T[] removeArrNull<T>(this T[] arr)
    {
        return arr.Where(val => val != null).ToArray();
    }

    public static void ShuffleArray<T>(this T[] arr)
    {
        for (int i = arr.Length - 1; i > 0; i--)
        {
            // Range excludes its upper bound, so j runs from 0 to i, which makes this a
            // Fisher–Yates shuffle.
            int j = UnityEngine.Random.Range(0, i + 1);
            T tmp = arr[i];
            arr[i] = arr[j];
            arr[j] = tmp;
        }
    }

    public static T[] removeArrDuplicated<T>(this T[] arr)
    {
        return arr.Distinct().ToArray();
    }
}
