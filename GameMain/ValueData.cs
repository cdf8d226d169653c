/*
 * Observable value holder: the Value setter assigns silently, while SetValue assigns and then
 * raises Evt_Set followed by Evt_ValueChange.
 */
using System;

namespace GameMain
{
    /// <summary>
    /// 可观察的值：SetValue 赋值后通知 Evt_Set 与 Evt_ValueChange，ValueChangeAct 只通知 Evt_ValueChange。
    /// </summary>
    public class ValueData<T>
    {
        private T m_Value;

        public event Action<T> Evt_Set;

        public event Action<T> Evt_ValueChange;

        public ValueData() { }

        public ValueData(T value)
        {
            m_Value = value;
        }

        public T Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public void SetValue(T value)
        {
            m_Value = value;
            if (Evt_Set != null)
            {
                Evt_Set(m_Value);
            }
            // Evt_ValueChange reads m_Value again, so if an Evt_Set handler uses the Value setter,
            // the new value is what it receives.
            ValueChangeAct();
        }

        public void ValueChangeAct()
        {
            if (Evt_ValueChange != null)
            {
                Evt_ValueChange(m_Value);
            }
        }

        public static implicit operator T(ValueData<T> data)
        {
            // A null ValueData throws here.
            return data.m_Value;
        }
    }
}
