// Stand-in for Unity's BaseInputModule, PointerInputModule and StandaloneInputModule (UnityEngine.EventSystems):
// components that keep their settings; the user's pointer comes through PointerInput.
namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem
        {
            get { return GetComponent<EventSystem>(); }
        }

        public abstract void Process();
    }

    public abstract class PointerInputModule : BaseInputModule
    {
    }

    public class StandaloneInputModule : PointerInputModule
    {
        public bool forceModuleActive { get; set; }

        public override void Process()
        {
        }
    }
}
