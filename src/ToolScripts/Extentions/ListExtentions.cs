/*
 * Returns one element, each index from 0 to Count − 1 equally likely.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ToolScripts.Extentions
{
    public static class ListExtentions
    {
        public static T RandomItem<T>(this List<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }
    }
}
