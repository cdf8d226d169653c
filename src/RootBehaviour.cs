/*
 * Tree root node that stores an owner object, set once in the constructor and exposed read-only
 * through Owner.
 */
namespace HotFix
{
    public class RootBehaviour<T>: CNodeBehaviour
    {
        private T m_Owner;

        public T Owner => m_Owner;

        public RootBehaviour(T owner) {
            m_Owner = owner;
        }
    }
}
