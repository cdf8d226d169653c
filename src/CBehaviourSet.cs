/*
 * Holds child behaviours in a linked list kept sorted by descending Priority and passes each
 * lifecycle call on to them. The init phases and Update walk the list front to back, so
 * higher-priority children start first, and the shutdown phases walk it back to front, so those
 * children stop last. Children are added directly or built by type through reflection, and they
 * are looked up by exact runtime type. The set is itself a CBehaviour, so one set can be nested
 * inside another.
 */
using System;
using System.Collections.Generic;


namespace HotFix
{
    /// <summary>
    /// 管理器模块集合。
    /// 该类管理一组管理器。
    /// </summary>
    public class CBehaviourSet : CBehaviour
    {
        #region mem
        /// <summary>
        /// 管理器链表
        /// </summary>
        private LinkedList<CBehaviour> m_Lk_CBehaviour = new LinkedList<CBehaviour>();
        #endregion

        #region func

        public void Clear()
        {
            m_Lk_CBehaviour.Clear();
        }

        private void ExectActOrder(Action<CBehaviour> act)
        {
            foreach (CBehaviour m in this.m_Lk_CBehaviour)
            {
                act(m);
            }
        }

        /// <summary>
        /// Walks from Last through Previous so the shutdown phases run in the opposite order to the
        /// init phases.
        /// </summary>
        private void ExectActReverse(Action<CBehaviour> act)
        {
            for (LinkedListNode<CBehaviour> current = this.m_Lk_CBehaviour.Last; current != null; current = current.Previous)
            {
                act(current.Value);
            }
        }
        #endregion

        #region overrite

        public override bool BeforeInit()
        {
            // Each child's return value is ignored, so a failing child neither stops the rest nor
            // changes the true this method returns.
            ExectActOrder((md) => { md.BeforeInit(); });
            return true;
        }

        public override bool Init()
        {
            ExectActOrder((md) => { md.Init(); });
            return true;
        }

        public override bool AfterInit()
        {
            ExectActOrder((md) => { md.AfterInit(); });
            return true;
        }

        public override bool BeforeShut()
        {
            ExectActReverse((md) => { md.BeforeShut(); });
              
            return true;
        }

        public override bool Shut()
        {
            ExectActReverse((md) => { md.Shut(); });
              
            return true;
        }

        public override bool AfterShut()
        {
            ExectActReverse((md) => { md.AfterShut(); });
            return true;
        }

        public override void Update(float elapseSeconds, float realElapseSeconds)
        {
            // A foreach over a LinkedList throws if the list changes, so a child must not add or
            // remove members of this set inside its Update.
            foreach (CBehaviour module in this.m_Lk_CBehaviour)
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

        public CBehaviour GetCBehaviour(Type moduleType)
        {

            foreach (CBehaviour module in m_Lk_CBehaviour)
            {
                // Types are compared exactly, so a subclass of moduleType does not match; the
                // first match in priority order is returned, and null if there is none.
                if (module.GetType() == moduleType)
                {
                    return module;
                }
            }

            return default;
        }



        public void AddCBehaviour<T>(T module) where T : CBehaviour
        {
            LinkedListNode<CBehaviour> current = this.m_Lk_CBehaviour.First;

            // The walk stops at the first node with a strictly lower priority, so equal priorities
            // keep their insertion order. Example: with priorities 5,3,1, a new module with
            // priority 3 stops at the 1 and is placed after the existing 3.
            while (current != null)
            {
                if (module.Priority > current.Value.Priority)
                {
                    break;
                }

                current = current.Next;
            }

            if (current != null)
            {
                this.m_Lk_CBehaviour.AddBefore(current, module);
            }
            else
            {
                this.m_Lk_CBehaviour.AddLast(module);
            }
        }

        public void RemoveCBehaviour<T>(T module) where T : CBehaviour
        {
            this.m_Lk_CBehaviour.Remove(module);
        }

        public T CreateCBehaviour<T>() where T : CBehaviour
        {
            return CreateCBehaviour(typeof(T)) as T;
        }

        public CBehaviour CreateCBehaviour(Type moduleType)
        {

            // Activator.CreateInstance needs a public parameterless constructor, and the new
            // module is inserted by priority before it is returned.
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
