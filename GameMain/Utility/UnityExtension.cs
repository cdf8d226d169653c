/*
 * Extension helpers: path-based child and component lookups on GameObject, and clone and
 * get-or-add shortcuts that forward to GameObjectUtility. It also covers conditional destruction
 * of direct children, and loop and search helpers for List, protobuf RepeatedField and Dictionary.
 */
using System;
using System.Collections.Generic;
using Google.Protobuf.Collections;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 扩展方法：GameObject / Component 的查找与创建，集合的遍历与查找。
    /// </summary>
    public static class UnityExtension
    {
        #region GameObject
        /// <summary>
        /// 按相对路径（a/b/c）找子节点，没有时为 null。
        /// </summary>
        public static GameObject FindChild(this GameObject go, string path)
        {
            Transform tf = go.transform.Find(path);
            return tf == null ? null : tf.gameObject;
        }

        /// <summary>
        /// 相对路径上的子节点的组件。
        /// </summary>
        public static T GetComponentInChildren<T>(this GameObject go, string path)
        {
            // Unlike FindChild, this does not check for a missing node: Transform.Find returns
            // null and the GetComponent call then throws. The path names an exact child; there is
            // no recursive search.
            return go.transform.Find(path).GetComponent<T>();
        }

        /// <summary>
        /// 以自己为模板在 parent 下克隆一个。
        /// </summary>
        public static GameObject CreateGameObject(this GameObject template, GameObject parent)
        {
            return GameObjectUtility.CreateGameObject(template, parent);
        }

        /// <summary>
        /// 在自己下面克隆 template，返回克隆上的组件。
        /// </summary>
        public static T CreateAndGetComponent<T>(this GameObject parent, GameObject template)
        {
            return GameObjectUtility.CreateAndGetComponent<T>(parent, template);
        }

        public static T GetOrAddComponent<T>(this GameObject go) where T : Component
        {
            T com = go.GetComponent<T>();
            // Unity's overloaded == treats a destroyed component as null, so in that case a new
            // one is added.
            if (com == null)
            {
                com = go.AddComponent<T>();
            }
            return com;
        }

        public static void DestoryChildExcept(this GameObject go, GameObject keep)
        {
            // Every direct child other than keep is destroyed; if keep is not a child, all of them
            // go.
            DestoryChild(go, child => child != keep);
        }

        public static void DestoryChildWhereNameContain(this GameObject go, string str)
        {
            // string.Contains is ordinal and case-sensitive.
            DestoryChild(go, child => child.name.Contains(str));
        }

        public static void DestoryActiveChild(this GameObject go)
        {
            DestoryChild(go, child => child.activeSelf);
        }

        private static void DestoryChild(GameObject go, Func<GameObject, bool> match)
        {
            // Only direct children are tested. Destroy is deferred to the end of the frame, so
            // removals do not disturb this loop.
            foreach (Transform child in go.transform)
            {
                if (match(child.gameObject))
                {
                    UnityEngine.Object.Destroy(child.gameObject);
                }
            }
        }
        #endregion

        public static void SetActive(this Component com, bool bact)
        {
            com.gameObject.SetActive(bact);
        }

        #region 集合
        public static T List_Find<T>(this List<T> ls, Func<T, bool> match)
        {
            foreach (T item in ls)
            {
                if (match(item))
                {
                    return item;
                }
            }
            // No match returns default(T), which a caller cannot tell apart from a matching null
            // or zero item.
            return default(T);
        }

        public static void List_ForEach<T>(this List<T> ls, Action<T> act)
        {
            // Iterates a ToArray snapshot, so act may add to or remove from ls without breaking
            // the loop; items added during the loop are not visited.
            foreach (T item in ls.ToArray())
            {
                act(item);
            }
        }

        public static void Foreach<T>(this RepeatedField<T> rf, Action<T> act)
        {
            foreach (T item in rf)
            {
                act(item);
            }
        }

        public static T Find<T>(this RepeatedField<T> rf, Func<T, bool> match)
        {
            int index = rf.GetIndex(match);
            // The same default(T) rule as List_Find applies when nothing matches.
            return index < 0 ? default(T) : rf[index];
        }

        /// <summary>
        /// 第一个满足条件的下标，没有时为 -1。
        /// </summary>
        public static int GetIndex<T>(this RepeatedField<T> rf, Func<T, bool> match)
        {
            for (int i = 0; i < rf.Count; i++)
            {
                if (match(rf[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        public static void Dict_Foreach<K, V>(this Dictionary<K, V> dict, Action<K, V> act)
        {
            // Enumerates the live dictionary, so act must not add entries while it runs.
            foreach (KeyValuePair<K, V> kv in dict)
            {
                act(kv.Key, kv.Value);
            }
        }
        #endregion
    }
}
