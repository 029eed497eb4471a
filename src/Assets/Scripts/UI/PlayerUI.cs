/*
 * Runs the owning player's HUD. It fades out the black screen overlay, refreshes the health and
 * hunger bars every frame through the UpdateUI delegate, opens and closes menus from key presses
 * and buttons, and tells PlayerMovement whether input is allowed. Remote copies return early from
 * Start and Update, so their delegate stays null and they never touch the shared UIManager. Empty
 * hunger is also handled here: the hunger bar update drains health and can call PlayerState.Die.
 */
using System.Collections;
using System.Collections.Generic;
using Photon;
using UnityEngine;
using UnityEngine.UI;
using Survival.Management;

namespace Survival.Player
{
    public class PlayerUI : Photon.MonoBehaviour
    {
        // DELAGATE CLASS
        public delegate void UpdateUIDelegate();
        /// <summary>
        /// Multicast delegate that holds both bar updaters once Start has run; it stays null on
        /// remote copies, which is why callers check it before invoking.
        /// </summary>
        public UpdateUIDelegate UpdateUI;


        /// <summary>
        /// Intro fade rate of the screen overlay
        /// </summary>
        private static readonly float IntroFadeRate = 2f;

        private Color ScreenOverlayColor;

        private UIManager UserInterface;

        private void Start()
        {
            if (!photonView.isMine)
                return;

            // The subscriptions and button listeners are added once, here, and each button
            // listener toggles its settings menu and the cursor together.
            this.UserInterface = UIManager.Instance;
            this.UpdateUI += UpdateHealthBar;
            this.UpdateUI += UpdateHungerBar;
            this.UserInterface.GetVideoSettingsButton().onClick.AddListener(() => ToggleMenu(this.UserInterface.GetVideoSettingsMenu()));
            this.UserInterface.GetAudioSettingsButton().onClick.AddListener(() => ToggleMenu(this.UserInterface.GetAudioSettingsMenu()));
            this.UserInterface.GetControlsButton().onClick.AddListener(() => ToggleMenu(this.UserInterface.GetControlsMenu()));

            StartCoroutine(ScreenFadeIn());
        }

        private void Update()
        {
            if (!photonView.isMine)
                return;

            // AllowInput is recomputed every frame from UIManager.IsUI, so it follows whichever
            // menus are open instead of being set once.
            this.CheckForUI();
            this.CheckForInput();

            if (UpdateUI != null)
                UpdateUI();
        }

        private void CheckForUI()
        {
            if(UIManager.Instance.IsUI())
            {
                GetComponent<PlayerMovement>().AllowInput = false;
            }
            else
            {
                GetComponent<PlayerMovement>().AllowInput = true;
            }
        }

        // Keybinds -> Check if a client already has an UI open or not
        private void CheckForInput()
        {
            // Main Menu & Multiplayer Menu -> Due to the "Cancel" bindings
            if (Input.GetButtonDown("Cancel"))
            {
                // Cancel with the pause menu shown closes every menu; otherwise it opens the pause
                // menu.
                if (UserInterface.GetPauseMenu().activeSelf)
                {
                    this.CloseAllUI();
                }
                else
                {
                    ToggleMenu(UIManager.Instance.GetPauseMenu());
                }
            }

            // Main Menu -> In Game
            if (Input.GetButtonDown("Inventory"))
                ToggleMenu(UIManager.Instance.GetInventoryMenu());
        }

        /// <summary>
        /// Close all UI
        /// </summary>
        public void CloseAllUI()
        {
            // Each call sets the cursor state to false, so after the last call the cursor is in
            // its closed-menu state.
            ToggleMenu(UIManager.Instance.GetPauseMenu(), false);
            ToggleMenu(UIManager.Instance.GetInventoryMenu(), false);
            ToggleMenu(UIManager.Instance.GetVideoSettingsMenu(), false);
            ToggleMenu(UIManager.Instance.GetAudioSettingsMenu(), false);
            ToggleMenu(UIManager.Instance.GetControlsMenu(), false);
        }

        /// <summary>
        /// Set visibility
        /// </summary>
        /// <param name="menu"></param>
        public void ToggleMenu(GameObject menu)
        {
            menu.SetActive(!menu.activeSelf);
            // The cursor follows the menu's new state: shown menu, cursor on; hidden menu, cursor
            // off, even if another menu is still open.
            GetComponent<PlayerBase>().SetCursor(menu.activeSelf);
        }

        /// <summary>
        /// Set visibility (False)
        /// 
        /// *FOR NOW*, this is used for CloseAllMenus() function
        /// </summary>
        /// <param name="menu"></param>
        public void ToggleMenu(GameObject menu, bool value)
        {
            menu.SetActive(value);
            GetComponent<PlayerBase>().SetCursor(value);

            if (!(menu) == (UIManager.Instance.GetPauseMenu()))
            {
                UserInterface.GetPauseMenu().SetActive(false);
            }
        }

        /// <summary>
        /// Access to UI
        /// </summary>
        /// <param name="menu"></param>
        /// <returns></returns>
        public bool GetMenu(GameObject menu)
        {
            return menu.activeSelf;
        }

        private IEnumerator ScreenFadeIn()
        {
            float alpha = 0;

            // Mathf.Lerp clamps its t, so the overlay is fully transparent after 1 second, stays
            // clear until alpha reaches 2, and is then destroyed.
            while (alpha < IntroFadeRate)
            {
                UIManager.Instance.GetScreenOverlay().color = new Color(0, 0, 0, Mathf.Lerp(1f, 0f, alpha));
                alpha += Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }

            // Destroying the overlay is what lets UIManager.IsUI report false, so movement can
            // start.
            Destroy(UserInterface.GetScreenOverlay().gameObject);
        }

        public void UpdateHealthBar()
        {
            PlayerState player = GetComponent<PlayerState>();

            if(player.currentHealth == 0)
            {
                UserInterface.GetHealthBar().fillAmount = 0;
            }
            else
            {
                // Health above the maximum is pulled back to 100 before the fill is computed; e.g.
                // 75 health gives a fill of 0.75.
                if (player.currentHealth >= player.MaxHealth)
                {
                    player.currentHealth = player.MaxHealth;
                }

                UserInterface.GetHealthBar().fillAmount = player.currentHealth / player.MaxHealth;
                Mathf.Clamp(player.currentHealth, 0, player.MaxHealth);
                
            }
        }

        public void UpdateHungerBar()
        {
            PlayerState player = GetComponent<PlayerState>();

            if (player.currentHunger <= 0)
            {
                player.currentHunger = 0;
                UserInterface.GetHungerBar().fillAmount = 0;
                // With hunger empty, health drains 0.5 per second, so full health lasts 200 more
                // seconds before Die. The IsDead check stops repeated calls while waiting to
                // respawn.
                player.currentHealth -= 0.5f * Time.deltaTime;

                if (player.currentHealth <= 0f && !player.IsDead)
                    player.Die();
            }
            else
            {
                if (player.currentHunger >= player.MaxHunger)
                {
                    player.currentHunger = player.MaxHunger;
                }

                UserInterface.GetHungerBar().fillAmount = player.currentHunger / player.MaxHunger;
            }
        }
    }    
}
