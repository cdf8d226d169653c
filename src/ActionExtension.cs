/*
 * Helpers that invoke System delegates only when they are not null and report whether anything
 * ran, so callers can fire optional callbacks without a null check.
 */
using System;
namespace HotFix
{
    /// <summary>
    /// 事件扩展类
    /// </summary>
    public static class ActionExtension
    {
        /// <summary>
        /// 返回是否触发事件 没事件返回false 
        /// </summary> 
        public static bool InvokeGracefully(this Action selfAction)
        {
            // Extension methods can be called on a null reference, so this check is what lets a
            // caller write handler.InvokeGracefully() on an event that has no subscribers.
            if (selfAction != null)
            {
                selfAction();
                return true;
            }
            else
                return false;
        }

        public static bool InvokeGracefully<T>(this Action<T> selfAction, T t)
        {
            if (selfAction != null)
            {
                selfAction(t);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// True here means the predicate ran and answered true, while false covers both a missing
        /// delegate and a false answer. For a multicast predicate, only the last handler's result
        /// is returned.
        /// </summary>
        public static bool InvokeGracefully<T>(this Predicate<T> selfAction, T t)
        {
            if (selfAction != null)  
                return  selfAction(t); 
            else
                return false;
        }

        public static bool InvokeGracefully<T1,T2>(this Action<T1, T2> selfAction, T1 t1 ,T2 t2)
        {
            if (selfAction != null)
            {
                selfAction(t1, t2);
                return true;
            }
            else
                return false;
        }

        public static bool InvokeGracefully(this Func<bool> selfAction )
        {
            if (selfAction != null) 
                return selfAction();   
            else
                return false;
        }

    }
}
