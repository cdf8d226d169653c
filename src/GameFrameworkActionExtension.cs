/*
 * The same null-tolerant invoke helpers as ActionExtension, but for GameFramework delegate types:
 * the delegate runs only when it is not null, and the return value says whether it ran.
 */
using GameFramework;

namespace HotFix
{
    /// <summary>
    /// 事件扩展类
    /// </summary>
    public static class GameFrameworkActionExtension
    {
        /// <summary>
        /// 返回是否触发事件 没事件返回false 
        /// </summary> 

        public static bool InvokeGracefully(this GameFrameworkAction selfAction)
        {
            if (selfAction != null)
            {
                selfAction();
                return true;
            }
            else
                return false;
        }

        public static bool InvokeGracefully<T>(this GameFrameworkAction<T> selfAction, T t)
        {
            if (selfAction != null)
            {
                selfAction(t);
                return true;
            }
            else
                return false;
        }

    }
}
