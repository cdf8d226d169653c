/*
 * Implements a small finite state machine. States are registered under their runtime class, and
 * ChangeState leaves the current state before entering the next. Update forwards frame time to the
 * current state only, and removing a state first shuts it down and then destroys it. The owner
 * given to the constructor is exposed to states through IFsm.
 */
using System;
using System.Collections.Generic;

namespace GameFramework.Fsm
{
    /// <summary>
    /// 有限状态机接口。
    /// </summary>
    public interface IFsm<T> where T : class
    {
        T Owner { get; }

        bool IsInState<TState>() where TState : FsmState<T>;

        void ChangeState<TState>() where TState : FsmState<T>;
    }

    /// <summary>
    /// 有限状态机状态基类。
    /// </summary>
    public abstract class FsmState<T> where T : class
    {
        public virtual void OnInit(IFsm<T> procedureOwner) { }

        public virtual void OnEnter(IFsm<T> procedureOwner) { }

        public virtual void OnUpdate(IFsm<T> procedureOwner, float elapseSeconds, float realElapseSeconds) { }

        public virtual void OnLeave(IFsm<T> procedureOwner, bool isShutdown) { }

        public virtual void OnDestroy(IFsm<T> procedureOwner) { }
    }

    /// <summary>
    /// 有限状态机：状态按类型登记，切换时依次调用 OnLeave / OnEnter。
    /// </summary>
    public class Fsm<T> : IFsm<T> where T : class
    {
        /// <summary>
        /// Keyed by the state's runtime class, so later lookups must name that exact class, not a
        /// base type.
        /// </summary>
        private readonly Dictionary<Type, FsmState<T>> m_States = new Dictionary<Type, FsmState<T>>();
        private FsmState<T> m_CurrentState;

        public Fsm(T owner)
        {
            Owner = owner;
        }

        public T Owner { get; private set; }

        public void CreateFsmState<TState>(TState state) where TState : FsmState<T>
        {
            if (state == null)
            {
                throw new GameFrameworkException("FSM state is invalid.");
            }
            // Registering a second state of the same class replaces the first without calling its
            // OnDestroy; OnInit runs for each registration.
            m_States[state.GetType()] = state;
            state.OnInit(this);
        }

        public FsmState<T> GetState<TState>() where TState : FsmState<T>
        {
            FsmState<T> state;
            m_States.TryGetValue(typeof(TState), out state);
            return state;
        }

        public bool IsInState<TState>() where TState : FsmState<T>
        {
            // Exact type match, so a subclass of TState as the current state does not count.
            return m_CurrentState != null && m_CurrentState.GetType() == typeof(TState);
        }

        public void Start<TState>() where TState : FsmState<T>
        {
            // Same path as ChangeState; there is no separate start step.
            ChangeState(typeof(TState));
        }

        public void ChangeState<TState>() where TState : FsmState<T>
        {
            ChangeState(typeof(TState));
        }

        public void ChangeState(Type stateType)
        {
            FsmState<T> state;
            // An unregistered type throws before anything changes, so the current state is
            // untouched.
            if (!m_States.TryGetValue(stateType, out state))
            {
                throw new GameFrameworkException("FSM can not change state to " + stateType.Name + " which is not exist.");
            }
            if (m_CurrentState != null)
            {
                // Changing to the state that is already current still runs its OnLeave and then
                // its OnEnter.
                m_CurrentState.OnLeave(this, false);
            }
            m_CurrentState = state;
            m_CurrentState.OnEnter(this);
        }

        public void RemoveFsmState<TState>() where TState : FsmState<T>
        {
            FsmState<T> state;
            if (!m_States.TryGetValue(typeof(TState), out state))
            {
                return;
            }
            if (m_CurrentState == state)
            {
                // isShutdown true tells the state it is being left because it is removed; with no
                // current state, Update does nothing until the next ChangeState.
                m_CurrentState.OnLeave(this, true);
                m_CurrentState = null;
            }
            m_States.Remove(typeof(TState));
            state.OnDestroy(this);
        }

        public void Update(float elapseSeconds, float realElapseSeconds)
        {
            if (m_CurrentState != null)
            {
                m_CurrentState.OnUpdate(this, elapseSeconds, realElapseSeconds);
            }
        }
    }
}
