// Stand-in for Unity's Selectable and ColorBlock (UnityEngine.UI): interactable state (with the CanvasGroups above
// it), the target graphic and selection through the EventSystem.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock block = new ColorBlock();
                block.normalColor = new Color32(255, 255, 255, 255);
                block.highlightedColor = new Color32(245, 245, 245, 255);
                block.pressedColor = new Color32(200, 200, 200, 255);
                block.disabledColor = new Color32(200, 200, 200, 128);
                block.colorMultiplier = 1f;
                block.fadeDuration = 0.1f;
                return block;
            }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        bool isInteractable = true;
        Graphic graphic;
        bool graphicSet;
        ColorBlock colorBlock = ColorBlock.defaultColorBlock;

        public bool interactable
        {
            get { return isInteractable; }
            set
            {
                if (isInteractable == value)
                {
                    return;
                }
                isInteractable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }

        // Unity's editor points a new Selectable at the Graphic on its own object; a view that names none gets that.
        public Graphic targetGraphic
        {
            get { return graphicSet ? graphic : GetComponent<Graphic>(); }
            set
            {
                graphic = value;
                graphicSet = true;
            }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        /// <summary>
        /// Stored only: nothing in this stub tints the target graphic, whereas Unity fades it to
        /// these colours as its state changes.
        /// </summary>
        public ColorBlock colors
        {
            get { return colorBlock; }
            set { colorBlock = value; }
        }

        public virtual bool IsInteractable()
        {
            if (!isInteractable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool ignoreParents = false;
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled)
                    {
                        continue;
                    }
                    if (!group.interactable)
                    {
                        return false;
                    }
                    ignoreParents |= group.ignoreParentGroups;
                }
                if (ignoreParents)
                {
                    break;
                }
            }
            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
            {
                return;
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable() && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
        }

        /// <summary>
        /// Empty in this stub, whereas Unity records the selection here and runs its colour
        /// transition.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        /// <summary>
        /// Empty too, whereas Unity clears the selection and transitions back.
        /// </summary>
        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }
}
