using UnityEngine;

namespace Survival.Player
{
    // PlayerBase: The player's name and network ID
    public class PlayerBase : MonoBehaviour
    {
        public string DisplayName;
        public uint PlayerID;

        /// <summary>
        /// Show and free the cursor, or hide and lock it
        /// </summary>
        /// <param name="_value">If the cursor is shown</param>
        public void SetCursor(bool _value)
        {
            Cursor.visible = _value;
            Cursor.lockState = _value ? CursorLockMode.None : CursorLockMode.Locked;
        }
    }
}
