/*
 * Tree node whose children are kept in a linked list sorted by descending Priority. Init visits
 * the children front to back and Shut visits them back to front. Add and Remove keep each child's
 * parent reference in step with the list, so a node belongs to at most one parent at a time.
 * Update passes the elapsed time down the tree, and Clear takes apart the whole subtree.
 */
using System.Collections.Generic;

namespace HotFix
{
    public class CNodeBehaviour
    {

        #region mem    
        private int m_Priority;

        private CNodeBehaviour m_Parent;

        private LinkedList<CNodeBehaviour> m_Childs = new LinkedList<CNodeBehaviour>();

        #endregion

        #region 属性

        public virtual CNodeBehaviour Parent => m_Parent;

        public virtual int Priority => m_Priority;

        public LinkedList<CNodeBehaviour> Childs => m_Childs;

        #endregion


        public void Clear()
        {
            m_Parent = null;

            // Calling Clear on each child first resets that child's parent reference and empties
            // its own subtree, and only then is this list emptied.
            for (LinkedListNode<CNodeBehaviour> current = this.m_Childs.Last; current != null; current = current.Previous)
            {
                current.Value.Clear();
            }

            this.m_Childs.Clear();
        }

        public virtual bool Init()
        {
            for (LinkedListNode<CNodeBehaviour> current = this.m_Childs.First; current != null; current = current.Next)
            {
                current.Value.Init();
            }
            return true;
        }

        public virtual bool Shut()
        {
            for (LinkedListNode<CNodeBehaviour> current = this.m_Childs.Last; current != null; current = current.Previous)
            {
                current.Value.Shut();
            }
 
            return true;
        }
 
        public T GetCNode<T>() where T : CNodeBehaviour
        {      
            // The predicate compares exact runtime types, so a subclass of T does not match, and
            // the as cast gives null when nothing matches.
            return m_Childs.Find_Lk_First(nd => { if (nd.GetType() == typeof(T)) return true; return false; }) as T;
        }

        public virtual void Add(CNodeBehaviour node)
        {
            // A node that already has a parent is rejected with an error log so it never sits in
            // two child lists; remove it from its old parent first.
            if (node != null && node.Parent == null)
            {
                node.SetParent(this);
                LinkedListNode<CNodeBehaviour> current = this.m_Childs.First;
                for (; current != null; current = current.Next)
                {
                    // Inserts before the first child with a strictly lower priority, so children
                    // with equal priorities stay in insertion order.
                    if (node.Priority > current.Value.Priority)
                    {
                        break;
                    }
                }

                if (current != null)
                {
                    this.m_Childs.AddBefore(current, node);
                }
                else
                {
                    this.m_Childs.AddLast(node);
                }
            }
            else {
                DebugHandler.LogError("node.Parent not null");
            }
        }

        public void SetParent(CNodeBehaviour node)
        {
            m_Parent = node;
        }

        public virtual void Remove(CNodeBehaviour node)
        {
            if (m_Childs.Contains(node))
            {
                m_Childs.Remove(node);
                node.SetParent(null);
            }
            else {
                DebugHandler.Log("child not contain node");
            }
        }

        public virtual void RemoveAll()
        {
            // Only direct children are detached; their own subtrees are left as they are.
            for (LinkedListNode<CNodeBehaviour> current = this.m_Childs.First; current != null; current = current.Next)
            {
                current.Value.SetParent(null);
            }

            this.m_Childs.Clear();
        }

        public void RemoveSelf()
        {
            if (Parent == null) {
                DebugHandler.LogError( " null  parent");
                return ;
            }
            Parent.Remove(this);
        }

        #region update 
       
        public virtual void Update(float elapsedTime)
        {
            for (LinkedListNode<CNodeBehaviour> current = this.m_Childs.First, next; current != null; current = next)
            {
                // Next is read before the call, so a child can remove itself during its Update,
                // for example with RemoveSelf, without breaking the walk.
                next = current.Next;
                current.Value.Update(elapsedTime);
            }
        }
        #endregion 
    }

}
