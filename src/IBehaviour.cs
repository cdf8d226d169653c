namespace HotFix
{
    /// <summary>
    /// 行为接口：优先级、初始化与关闭的各阶段、轮询。CBehaviour 与 IBehaviourSet 实现它。
    /// </summary>
    public interface IBehaviour
    {
        /// <summary>
        /// 优先级，越大越先执行。
        /// </summary>
        int Priority { get; }

        bool BeforeInit();

        bool Init();

        bool AfterInit();

        bool BeforeShut();

        bool Shut();

        bool AfterShut();

        void Update(float elapseSeconds, float realElapseSeconds);
    }
}
