/*
 * Holds inspector-assigned references to the shared HUD and menu objects and hands them out
 * through getters, so per-player scripts reach the UI through the singleton rather than holding
 * their own references. It survives scene loads and caches its Canvas in Start. IsUI folds chat
 * focus, the open menus and the intro overlay into one flag, which PlayerUI reads each frame to
 * decide whether movement is allowed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Management
{
    public class UIManager : Singleton<UIManager>
    {
        private Canvas CanvasUI;

        [SerializeField, Header("Chat")]
        private TMP_InputField ChatBox;
        [SerializeField]
        private GameObject ChatPanel, TextObject;

        [SerializeField, Header("Settings Menu")]
        private Button VideoSettingsButton;
        [SerializeField]
        private Button AudioSettingsButton, ControlsButton;
        [SerializeField]
        private GameObject ControlsMenu, VideoSettingMenu, AudioSettingMenu;

        [SerializeField, Header("Vitals")]
        private Image HealthBar;
        [SerializeField]
        private Image HungerBar;
        
        [SerializeField, Header("Other")]
        private GameObject PauseMenu;
        [SerializeField]
        private Image ScreenOverlay;
        [SerializeField]
        private GameObject InventoryMenu;

        private void Awake()
        {
            // Keeps the HUD alive across scene loads, so player scripts spawned later still find
            // the same instance.
            DontDestroyOnLoad(this);
        }

        private void Start()
        {
            // Cached in Start rather than Awake, so GetCanvas returns null until this object's
            // Start has run.
            this.CanvasUI = GetComponent<Canvas>();
        }

        public Canvas GetCanvas()
        {
            return this.CanvasUI;
        }

        public TMP_InputField GetChatBox()
        {
            return ChatBox;
        }
        
        public void SetChatBox(bool _value)
        {
            // Only changes whether the field accepts input; its text and focus are left as they
            // are.
            GetChatBox().interactable = _value;
        }

        public GameObject GetChatPanel()
        {
            return ChatPanel;
        }

        public GameObject GetTextObject()
        {
            return TextObject;
        }

        public Button GetVideoSettingsButton()
        {
            return VideoSettingsButton;
        }

        public Button GetAudioSettingsButton()
        {
            return AudioSettingsButton;
        }

        public Button GetControlsButton()
        {
            return ControlsButton;
        }

        public GameObject GetPauseMenu()
        {
            return PauseMenu;
        }

        public Image GetScreenOverlay()
        {
            return ScreenOverlay;
        }

        public GameObject GetInventoryMenu()
        {
            return InventoryMenu;
        }

        public GameObject GetControlsMenu()
        {
            return ControlsMenu;
        }

        public GameObject GetVideoSettingsMenu()
        {
            return VideoSettingMenu;
        }

        public GameObject GetAudioSettingsMenu()
        {
            return AudioSettingMenu;
        }
        
        public Image GetHealthBar()
        {
            return HealthBar;
        }
        
        public Image GetHungerBar()
        {
            return HungerBar;
        }

        public bool IsUI()
        {
            // True while typing in chat, while the pause or inventory menu is shown, or while the
            // screen overlay still exists. PlayerUI destroys the overlay only after its intro
            // fade, so movement stays locked until then.
            if (GetChatBox().isFocused || GetPauseMenu().activeSelf || !GetScreenOverlay().IsDestroyed() || GetInventoryMenu().activeSelf)
                return true;
            else
                return false;
        }
    }
}
