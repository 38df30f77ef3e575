// Stand-in for Unity's UnityEngine.UI: Text and Button, done plainly, with only what the game's scripts call and what its start needs.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        public bool interactable = true;
        public Action onClick;

        // A click fires the listeners only while the button is interactable and active in the hierarchy.
        public bool Click()
        {
            if (!interactable || !gameObject.activeInHierarchy)
            {
                return false;
            }
            Engine.Safe(onClick);
            return true;
        }
    }
}
