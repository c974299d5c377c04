// Stand-in for Unity's UnityEngine.UI.Button: an onClick event that a click raises while the button is active and interactable.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;

        public Image image => GetComponent<Image>();

        // What the EventSystem does when the player taps the button.
        public void Click()
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }
}
