/*
 * The same priority-ordered container as CBehaviourSet, except that it stores any IBehaviour and
 * implements the interface directly instead of inheriting from CBehaviour. The init phases and
 * Update run front to back, the shutdown phases run back to front, and each child's result is
 * ignored. Adding accepts any IBehaviour, while removal and creation by reflection are limited to
 * CBehaviour subclasses.
 */
using System;
using System.Collections.Generic;

namespace HotFix
{
    /// <summary>
    /// 管理器模块集合。
    /// 该类管理一组管理器。
    /// </summary>
    public class IBehaviourSet :IBehaviour
    {
        #region mem
        /// <summary>
        /// 管理器链表
        /// </summary>
        private LinkedList<IBehaviour> m_Lk_IBehaviour = new LinkedList<IBehaviour>();
        #endregion

        #region 属性
        /// <summary>
        /// Virtual so a subclass can give the whole set a priority when the set is itself added to
        /// another set.
        /// </summary>
        public virtual int Priority => 0;
        #endregion    

        #region func

        public void Clear()
        {
            m_Lk_IBehaviour.Clear();
        }

        private void ExectActOrder(Action<IBehaviour> act)
        {
            foreach (IBehaviour m in this.m_Lk_IBehaviour)
            {
                act(m);
            }
        }

        private void ExectActReverse(Action<IBehaviour> act)
        {
            for (LinkedListNode<IBehaviour> current = this.m_Lk_IBehaviour.Last; current != null; current = current.Previous)
            {
                act(current.Value);
            }
        }
        #endregion

        #region overrite

        /// <summary>
        /// These methods are virtual rather than override because the class implements the
        /// interface directly, so a subclass can extend each phase.
        /// </summary>
        public virtual bool BeforeInit()
        {
            ExectActOrder((md) => { md.BeforeInit(); });
            return true;
        }

        public virtual bool Init()
        {
            ExectActOrder((md) => { md.Init(); });
            return true;
        }

        public virtual bool AfterInit()
        {
            ExectActOrder((md) => { md.AfterInit(); });
            return true;
        }

        public virtual bool BeforeShut()
        {
            // Reverse order, so the child with the highest priority, which started first, is the
            // last to stop.
            ExectActReverse((md) => { md.BeforeShut(); });
              
            return true;
        }

        public virtual bool Shut()
        {
            ExectActReverse((md) => { md.Shut(); });
              
            return true;
        }

        public virtual bool AfterShut()
        {
            ExectActReverse((md) => { md.AfterShut(); });
            return true;
        }

        public virtual void Update(float elapseSeconds, float realElapseSeconds)
        {
            // The list must not change during this loop, because enumerating a LinkedList throws
            // when it is modified.
            foreach (IBehaviour module in this.m_Lk_IBehaviour)
            {
                module.Update(elapseSeconds, realElapseSeconds);
            }
        }

        #endregion

        #region 管理 

        public T GetCBehaviour<T>() where T : class
        {

            return GetCBehaviour(typeof(T)) as T;
        }

        public IBehaviour GetCBehaviour(Type moduleType)
        {

            foreach (IBehaviour module in m_Lk_IBehaviour)
            {
                // Exact runtime type match; returns null when no child has that type.
                if (module.GetType() == moduleType)
                {
                    return module;
                }
            }

            return default;
        }



        public void AddCBehaviour<T>(T module) where T : IBehaviour
        {
            LinkedListNode<IBehaviour> current = this.m_Lk_IBehaviour.First;

            while (current != null)
            {
                // Example: with priorities 4,2, a new module with priority 2 passes both nodes and
                // reaches null, so AddLast appends it.
                if (module.Priority > current.Value.Priority)
                {
                    break;
                }

                current = current.Next;
            }

            if (current != null)
            {
                this.m_Lk_IBehaviour.AddBefore(current, module);
            }
            else
            {
                this.m_Lk_IBehaviour.AddLast(module);
            }
        }

        public void RemoveCBehaviour<T>(T module) where T : CBehaviour
        {
            // The constraint admits only CBehaviour arguments, and a module that is not in the
            // list is ignored.
            this.m_Lk_IBehaviour.Remove(module);
        }

        public T CreateCBehaviour<T>() where T : CBehaviour
        {
            return CreateCBehaviour(typeof(T)) as T;
        }

        public CBehaviour CreateCBehaviour(Type moduleType)
        {

            // The type must have a public parameterless constructor and derive from CBehaviour, or
            // the cast throws.
            CBehaviour module = (CBehaviour)Activator.CreateInstance(moduleType);
            if (module == null)
            {
                DebugHandler.LogError(string.Format("Can not create module '{0}'.", module.GetType().FullName));
            }

            AddCBehaviour(module);
            return module;
        }
        #endregion
    }
}
