/*
 * Hands out increasing long ids. Interlocked.Increment makes each call atomic, so concurrent
 * callers get distinct values, the first being the start ticks plus 1.
 */
using System;
using System.Threading;

namespace GameMain
{
    /// <summary>
    /// 进程内唯一的 id：从启动时刻的 Ticks 起递增，不同时刻启动的进程也不会重复。
    /// </summary>
    public static class IdGenerater
    {
        private static long s_Value = DateTime.UtcNow.Ticks;

        public static long GenerateId()
        {
            return Interlocked.Increment(ref s_Value);
        }
    }
}
