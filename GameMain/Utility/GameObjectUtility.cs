/*
 * Clone helpers: each overload ends in Object.Instantiate, and the id overload first loads the
 * prefab through the resources manager.
 */
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 创建 GameObject：克隆预制体到父节点下，激活状态与预制体相同。
    /// </summary>
    public static class GameObjectUtility
    {
        public static GameObject CreateGameObject(GameObject prefab, GameObject parent = null)
        {
            // With a parent, the clone keeps the prefab's local transform values under
            // parent.transform.
            return parent == null ? Object.Instantiate(prefab) : Object.Instantiate(prefab, parent.transform);
        }

        /// <summary>
        /// 按资源表 id 读入预制体再克隆。
        /// </summary>
        public static GameObject CreateGameObject(int assetId, GameObject parent = null)
        {
            return CreateGameObject(ResourcesManagerComponent.Instance.ResourcesManagerMoudle.LoadAssetById<GameObject>(assetId), parent);
        }

        /// <summary>
        /// The parent comes first here, unlike in CreateGameObject.
        /// </summary>
        public static T CreateAndGetComponent<T>(GameObject parent, GameObject prefab)
        {
            return CreateGameObject(prefab, parent).GetComponent<T>();
        }
    }
}
