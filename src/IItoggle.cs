/*
 * Single-choice toggling between a group and its items. AddTogItem appends an item and binds it to
 * the group through BeAdded. Clicking an item calls the group's Select_Click, which hides every
 * other item in the list and then shows the clicked one. Next, back and index selection go through
 * the same path. RemoveAll unbinds every item through BeRemoved before clearing the list.
 */
using System;
using System.Collections.Generic;
using GameMain;
using UnityEngine;

namespace HotFix
{
    /// <summary>
    /// 这个单选框的想法，感觉可以通用
    /// </summary>
    public class IToggleGroup
    {
        /// <summary>
        /// List order defines the indexes used by SetTogSelect, SetNextSelect, SetBackSelect and
        /// GetSelectTog_Index.
        /// </summary>
        private List<IToggleItem> m_Ls_Togs = new List<IToggleItem>();
        public void AddTogItem(IToggleItem Iti)
        {
            m_Ls_Togs.Add(Iti);
            Iti.BeAdded(this);
        }

        public IToggleItem GetToggle(int index)
        {
            return m_Ls_Togs[index];
        }
        public void Select_Click(IToggleItem Iti)
        {
            // The other items are hidden before the clicked one is shown, so a subclass's Show
            // runs after every other item has dropped its selection.
            m_Ls_Togs.List_ForEach((iti1) =>
            {
                if (iti1 != Iti)
                {
                    iti1.Hide();
                }
            });
            Iti.Show();
        }

        public void SetNextSelect()
        {
            // With nothing selected the index reads 0, so SetNextSelect moves to index 1 rather
            // than 0. At the last item the new index is out of range and SetTogSelect ignores it.
            var s_tog = GetSelectTog_Index();
            SetTogSelect(s_tog + 1);
        }
        public void SetBackSelect()
        {
            // At index 0 this asks for -1, which SetTogSelect ignores, so the selection stays put.
            var s_tog = GetSelectTog_Index();
            SetTogSelect(s_tog - 1);
        }
        /// <summary>
        /// 设置默认值，选择
        /// </summary>
        /// <param name="index"></param>
        public void SetDefault(int index = 0)
        {
            // An empty group does nothing; for a non-empty group, an index outside the list throws
            // from the List indexer.
            if (m_Ls_Togs.Count == 0)
            {
                return;
            }
            Select_Click(m_Ls_Togs[index]);
        }
        public void SetDefault(IToggleItem iti)
        {
            Select_Click(iti);
        }
        /// <summary>
        /// 获取已经选择的索引，没有选择则为0
        /// </summary>
        /// <returns></returns>
        public int GetSelectTog_Index()
        {
            // The first item with BSelect true wins, and 0 is also returned when none is selected,
            // so index 0 and no selection can't be told apart.
            var index = 0;
            for (int i = 0; i < m_Ls_Togs.Count; i++)
            {
                if (m_Ls_Togs[i].BSelect)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
        public IToggleItem GetSelectTog()
        {
            // The scan runs in list order, so the first item with BSelect true is the result.
            return m_Ls_Togs.List_Find((iti) =>
            {
                if (iti.BSelect)
                {
                    return true;
                }
                return false;
            });
        }



        public void RemoveAll()
        {
            // Each item is unbound before the list is cleared, so later clicks on those items no
            // longer reach this group.
            m_Ls_Togs.List_ForEach((iti) => {
                iti.BeRemoved();
            });
            m_Ls_Togs.Clear();
        }
        public void SetTogSelect(int index)
        {
            // Out-of-range indexes are ignored silently, which makes the next and back stepping
            // stop at the ends.
            if (index < 0 || index >= m_Ls_Togs.Count)
            {
                return;
            }
            // The call goes through the item rather than straight to Select_Click, so an item's
            // override runs, and an item not bound to a group does nothing.
            m_Ls_Togs[index].Select_Click();
        }

    }
    /// <summary>
    /// 单选框的组件，会和ToggleGroup绑定在一起
    /// </summary>
    public class IToggleItem
    {
        /// <summary>
        /// Only the group's Show and Hide calls change this flag here, though the public setter can
        /// also change it.
        /// </summary>
        private bool m_BSelect;
        private IToggleGroup m_TogGroup;
        private GameObject m_Go;

        public bool BSelect { get => m_BSelect; set => m_BSelect = value; }
        public IToggleGroup TogGroup => m_TogGroup;
        public GameObject Go => m_Go;

        public IToggleItem(GameObject go)
        {
            m_Go = go;
        }
        public virtual void Select_Click()
        {
            // An item that was never added, or has been removed, ignores clicks.
            if (TogGroup != null)
            {
                TogGroup.Select_Click(this);
            }
        }
        /// <summary>
        /// Hide and Show only set the flag; subclasses call these base versions first and then
        /// update visuals from BSelect.
        /// </summary>
        public virtual void Hide()
        {
            BSelect = false;
        }

        public virtual void Show()
        {
            BSelect = true;
        }

        public virtual void BeAdded(IToggleGroup togg)
        {
            m_TogGroup = togg;
        }

        public virtual void BeRemoved()
        {
            m_TogGroup = null;
        }
    }

}
