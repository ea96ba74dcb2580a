// Stand-in for Unity's UIBehaviour (UnityEngine.EventSystems): the base of the UI components, with Unity's
// life-cycle methods for subclasses to override.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public bool IsDestroyed()
        {
            return this == null;
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
