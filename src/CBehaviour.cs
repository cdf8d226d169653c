/*
 * Base behaviour with Priority 0 and lifecycle hooks that do nothing and succeed, so a subclass
 * overrides only the phases it needs; CBehaviourSet orders and drives these objects.
 */
namespace HotFix
{
    public class CBehaviour :IBehaviour
    {
        /// <summary>
        /// 优先级，越大优先级越高
        /// </summary>
        public virtual int Priority { get { return 0; } }

        public virtual bool BeforeInit() { return true; }

        public virtual bool Init() { return true; }
        
        public virtual bool AfterInit() { return true;}
        
        public virtual bool BeforeShut() {  return true; }
     
        public virtual bool Shut() {  return true; }
        
        public virtual bool AfterShut() { return true; }
        
        public virtual void Update(float elapseSeconds, float realElapseSeconds){ }
    }
}
