// Stand-in for TextMeshPro: a text and an input field that, while focused, takes the text typed each frame.
using UnityEngine;
using UnityEngine.EventSystems;

namespace TMPro
{
    public class TMP_Text : UIBehaviour
    {
        public string text = "";
    }

    public class TMP_InputField : UIBehaviour
    {
        private bool interactableValue = true;

        public string text = "";
        public bool isFocused { get; private set; }

        /// <summary>Turning it off unfocuses it.</summary>
        public bool interactable
        {
            get => interactableValue;
            set
            {
                interactableValue = value;
                isFocused = isFocused && value;
            }
        }

        public void ActivateInputField() => isFocused = interactable;

        private void Update()
        {
            // Appends backspace as a character; TextMeshPro deletes instead.
            if (isFocused)
                text += Input.inputString;
        }
    }
}
