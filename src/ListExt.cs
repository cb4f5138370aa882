/*
 * Removes list elements in constant time by moving the last element into the gap, so element order
 * is not kept.
 */
using System;
using System.Collections.Generic;

public static class ListExt {
    public static void RemoveBySwap<T>(this List<T> list, int index) {
        list [index] = list [list.Count - 1];
        list.RemoveAt(list.Count - 1);
    }
    public static void RemoveBySwap<T>(this List<T> list, T item) {
        // If the item is missing, the index is -1 and the indexer throws.
        int index = list.IndexOf (item);
        list.RemoveBySwap (index);
    }
    public static void RemoveBySwap<T>(this List<T> list, Predicate<T> predicate) {
        int index = list.FindIndex(predicate);
        list.RemoveBySwap(index);
    }
}
