/*
 * Each closed type has its own static field, so SyncData.Instance and other derived singletons are
 * separate, each created on the first read of Instance.
 */
namespace HotFix
{
    /// <summary>
    /// 懒加载单例：第一次取 Instance 时创建。
    /// </summary>
    public class TInstance<T> where T : new()
    {
        private static T m_Instance;

        public static T Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new T();
                }
                return m_Instance;
            }
        }
    }
}
