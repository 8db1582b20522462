/*
 * Tracks one selected editor tool and sends slot actions to it. Clicking a tool's button makes
 * that tool the current delegate on the singleton assistant. The assistant greys the new tool's
 * button image and restores the previous tool's colour. DoAction then forwards each slot to
 * whichever tool is current, and each subclass defines what that action does.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Match3Engine.Creator
{
    public class CreatorControlAssistant : MonoSingleton<CreatorControlAssistant>
    {
        public BaseCreatorAction currentDelegate;

        public void DoAction(CreatorSlot slot)
        {
            // Unity's object bool check skips forwarding when no tool is selected or the selected
            // one was destroyed.
            if (currentDelegate)
            {
                currentDelegate.DoAction(slot);
            }
        }

        public void SetDelegate(BaseCreatorAction actionDelegagte)
        {
            // The old tool is un-highlighted before it is replaced, so only one button stays grey.
            if (currentDelegate)
            {
                currentDelegate.DisActiveHover();
            }
            currentDelegate = actionDelegagte;
            if (currentDelegate)
            {
                currentDelegate.ActiveHover();
            }
        }
    }

    public abstract class BaseCreatorAction : MonoBehaviour
    {
        public abstract void DoAction(CreatorSlot slot);

        Image sprite;
        Color defaultColor;
        bool isActive = false;

        private void Start()
        {
            // Needs a Button on this object whose target graphic has an Image; the colour captured
            // here is what DisActiveHover restores.
            sprite = GetComponent<Button>().targetGraphic.GetComponent<Image>();
            if (sprite != null)
            {
                defaultColor = sprite.color;
            }

            isActive = false;
        }

        public virtual void ActiveHover()
        {
            if (sprite != null)
            {
                sprite.color = Color.gray;
            }
            isActive = true;
        }

        public virtual void DisActiveHover()
        {
            if (sprite != null)
            {
                sprite.color = defaultColor;
            }
            isActive = false;
        }

        protected virtual void Awake()
        {
            var button = GetComponent<Button>();
            // The listener is registered in Awake, so the button selects this tool from its first
            // click.
            button.onClick.AddListener(SetAction);
        }

        protected virtual void SetAction()
        {
            MonoSingleton<CreatorControlAssistant>.Instance.SetDelegate(this);
        }
    }
}
