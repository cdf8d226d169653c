/*
 * Scans from head to tail and returns the first value that match accepts. With no match or an
 * empty list it returns default(T), which is null for reference types, so a matched null element
 * looks the same as no match.
 */
using System;
using System.Collections.Generic;

namespace HotFix
{
    /// <summary>
    /// 链表扩展。
    /// </summary>
    public static class LinkedListExtension
    {
        /// <summary>
        /// 从头找第一个满足条件的元素，没有则返回默认值。
        /// </summary>
        public static T Find_Lk_First<T>(this LinkedList<T> list, Func<T, bool> match)
        {
            for (LinkedListNode<T> current = list.First; current != null; current = current.Next)
            {
                if (match(current.Value))
                {
                    return current.Value;
                }
            }
            return default(T);
        }
    }
}
