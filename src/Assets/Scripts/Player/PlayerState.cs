/*
 * Tracks the player's health, hunger and death state. The owner drains hunger over time, and
 * damage arrives through RPCs. When health reaches zero, the listed components and the collider
 * are disabled; after three seconds full vitals are restored at a spawn point. Setup, run from
 * PlayerSetup's Awake, records which components were enabled, resets the vitals and applies the
 * config.
 */
using Survival.Management;
using Photon;
using System.Collections;
using UnityEngine;

namespace Survival.Player
{
    // PlayerState: Handles current player vitals and data
    public class PlayerState : Photon.MonoBehaviour
    {
        // Player States (Health & Hunger)
        public Behaviour[] ActiveComponents;
        /// <summary>
        /// Filled by Setup with each ActiveComponents entry's enabled state at that moment.
        /// </summary>
        public bool[] WasEnabled;

        public float currentHealth;
        public float currentHunger;

        public readonly float MaxHealth = 100.0f;
        public readonly float MaxHunger = 100.0f;

        // if our player is dead
        public bool IsDead
        {
            get
            {
                return _isDead;
            }
            protected set
            {
                _isDead = value;
            }
        }
        private bool _isDead = false;

        private void Update()
        {
            if (!photonView.isMine)
                return;

            // TESTING ONLY:
            if (Input.GetKey(KeyCode.K))
            {
                Die();
            }

            // Drains 0.5 hunger per second on the owner only, so a full 100 runs out after 200
            // seconds; from then on PlayerUI drains health.
            currentHunger -= 0.5f * Time.deltaTime;
        }

        /// <summary>
        /// Resets Player vitals when they respawn
        /// </summary>
        public void ResetPlayer()
        {
            IsDead = false;
            currentHealth = MaxHealth;
            currentHunger = MaxHunger;

            for (int i = 0; i < ActiveComponents.Length; i++)
            {
                ActiveComponents[i].enabled = ActiveComponents[i] ? true : false;
            }

            Collider collider = GetComponentInChildren<Collider>();

            if (collider != null)
                collider.enabled = true;
        }

        /// <summary>
        /// RPC target that PlayerShoot sends to the hit player's owner; it forwards to TakeDamage.
        /// </summary>
        [PunRPC]
        public void ApplyDamage(float damage)
        {
            TakeDamage(damage);
        }

        [PunRPC]
        public void TakeDamage(float damage)
        {
            // Incase there are multiple projections
            if (IsDead)
                return;

            // At the default weapon damage of 10, ten hits take full health to 0, which the check
            // below treats as death.
            currentHealth -= damage;

            // Update UI Bars
            if (GetComponent<PlayerUI>().UpdateUI != null)
                GetComponent<PlayerUI>().UpdateUI();
            

            if (currentHealth <= 0f)
            {
                this.Die();
            }
        }

        public void Die()
        {
            this.IsDead = true;

            // Disables every listed component and the collider, so a dead player stops acting and
            // cannot be hit by raycasts until ResetPlayer turns them back on.
            for (int i = 0; i < ActiveComponents.Length; i++)
            {
                ActiveComponents[i].enabled = false;
            }

            Collider collider = GetComponentInChildren<Collider>();

            if (collider != null)
                collider.enabled = false;

            StartCoroutine(Respawn());
        }

        private IEnumerator Respawn()
        {
            yield return new WaitForSeconds(3);

            // Quicly reset player + attributes
            this.ResetPlayer();

            // Set player to a spawn position
            transform.position = GameManager.Instance.GetSpawnPosition();

            // Reset the Player rotationi
            transform.rotation = Quaternion.identity;

            // Update UI Bars
            if (this.GetComponent<PlayerUI>().UpdateUI != null)
                this.GetComponent<PlayerUI>().UpdateUI();
        }

        public void Setup()
        {
            this.WasEnabled = new bool[this.ActiveComponents.Length];
            for (int i = 0; i < WasEnabled.Length; i++)
            {
                WasEnabled[i] = ActiveComponents[i].enabled;
            }

            this.ResetPlayer();
            GetComponent<PlayerConfiguration>().SetConfigProperties();
        }
    }
}
