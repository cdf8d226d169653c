/*
 * Interval timer that adds up the elapsed time passed to OnUpdate and fires its event with the
 * caller's two arguments once the configured interval has passed.
 */
using System;

namespace HotFix
{
    public class UpdateTime<T1,T2> 
    {
        float m_Ts;
        float m_Internal; 

        bool m_Init;

        event Action<T1,T2> m_Evt_Act;

        public UpdateTime() { }

        public event Action<T1, T2> Evt_Act
        {
            add
            {
                // Null handlers are ignored on both add and remove.
                if (value != null) m_Evt_Act += value;
            }

            remove
            {
                if (value != null) m_Evt_Act -= value;
            }
        }

        public virtual bool Init(float tinternal)
        {
            // Init drops every subscriber, so handlers must be added after Init, not before.
            m_Evt_Act = null;
            m_Ts = 0;
            m_Internal = tinternal;
            m_Init = true;

            return m_Init;
        }
    
        protected virtual bool Check(float t)
        {
           
            bool rtb = false;

            m_Ts += t;
            if (m_Ts >= m_Internal)
            {
                // Subtracting keeps the overshoot. Example: with interval 0.5, steps of 0.3 and
                // 0.3 fire on the second step and carry 0.1 over; a single step of 1.2 fires only
                // once and carries 0.7.
                m_Ts -= m_Internal;
                rtb = true;
            }

            return rtb;
        }

        public virtual void OnUpdate(float elapsedTime, T1 t1, T2 t2)
        {
            if (Check(elapsedTime))
            {
                m_Evt_Act.InvokeGracefully(t1, t2);
            }
        }
    }
}
