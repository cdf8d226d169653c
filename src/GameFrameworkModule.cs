namespace HotFix
{
    /// <summary>
    /// 游戏框架模块抽象类。
    /// </summary>
    public abstract class GameFrameworkModule
    {
        /// <summary>
        /// 游戏框架模块优先级。
        /// </summary>
        public virtual int Priority
        {
            // Base priority is 0. Subclasses return larger values to be ordered ahead of others.
            get
            {
                // Unlike CBehaviour, Update is abstract here, so every module must supply its own
                // polling. Lifecycle hooks default to success.
                return 0;
            }
        }

        /// <summary>
        /// 游戏框架模块轮询。
        /// </summary>
        /// <param name="elapseSeconds">逻辑流逝时间，以秒为单位。</param>
        /// <param name="realElapseSeconds">真实流逝时间，以秒为单位。</param>
        public abstract void Update(float elapseSeconds, float realElapseSeconds);

        /// <summary>
        /// 初始化游戏框架模块之前调用。
        /// </summary>
        /// <returns> 返回是否成功。</returns>
        public virtual bool BeforeInit() { return true; }

        /// <summary>
        /// 初始化游戏框架模块。
        /// </summary>
        /// <returns> 返回是否成功。</returns>
        public virtual bool Init() { return true; }

        /// <summary>
        /// 初始化游戏框架模块之后调用。
        /// </summary>
        /// <returns> 返回是否成功。</returns>
        public virtual bool AfterInit() { return true; }
        /// <summary>
        /// 关闭游戏框架模块之前调用。
        /// </summary>
        /// <returns> 返回是否成功。</returns>
        public virtual bool BeforeShutdown() { return true; }
 

        /// <summary>
        /// 关闭并清理游戏框架模块。
        /// </summary>
        /// <returns> 返回成功关闭。</returns>
        public virtual bool Shutdown() { return true; }


        /// <summary>
        /// 关闭游戏框架模块之后调用。
        /// </summary>
        /// <returns> 返回是否成功。</returns>
        public virtual bool AfterShutdown() { return true; }
    }
}
