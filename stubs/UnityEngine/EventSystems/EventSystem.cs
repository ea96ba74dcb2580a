// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the current event system, the selected object and
// what the pointer is over. The pointer itself is moved by PointerInput.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        GameObject selected;
        bool selecting;

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
            set
            {
                if (value != null && systems.Remove(value))
                {
                    systems.Insert(0, value);
                }
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        public bool alreadySelecting
        {
            get { return selecting; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == this.selected)
            {
                return;
            }
            selecting = true;
            ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.deselectHandler);
            this.selected = selected;
            ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            selecting = false;
        }

        public bool IsPointerOverGameObject()
        {
            return PointerInput.over != null;
        }

        /// <summary>
        /// This stub ignores pointerId and answers for the one pointer PointerInput moves; Unity
        /// checks the pointer with that id.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            return IsPointerOverGameObject();
        }

        /// <summary>
        /// Unlike Unity, which raycasts through every raycaster, this stub ignores eventData and
        /// lists only the object PointerInput has the pointer over, if any.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            GameObject over = PointerInput.over;
            if (over != null)
            {
                raycastResults.Add(PointerInput.Hit(over));
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!systems.Contains(this))
            {
                systems.Add(this);
            }
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            systems.Remove(this);
            base.OnDestroy();
        }
    }
}
