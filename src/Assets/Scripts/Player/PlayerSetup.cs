using Survival.Management;
using Photon;
using UnityEngine;

namespace Survival.Player
{
    [RequireComponent(typeof(PlayerBase))]
    public class PlayerSetup : Photon.MonoBehaviour
    {
        [SerializeField]
        private Behaviour[] PlayerComponents;

        private void Awake()
        {
            // Runs in Awake so vitals and config are set before any Start; needs PlayerState and
            // PlayerConfiguration on this object.
            GetComponent<PlayerState>().Setup();
        }

        private void Start()
        {
            // Only remote copies have their listed components disabled and are moved to the
            // RemotePlayer layer.
            if (!photonView.isMine)
            {
                // Disables components we don't own or control
                DisableComponents();

                // Change Layer to RemotePlayer -> Call Change Layers Recursively
                ChangeLayersRecursively(transform, "RemotePlayer");
            }            
        }

        private void Update()
        {
            if(!photonView.isMine)
            {
               
            }    
        }

        public void OnJoinedRoom(uint netID, string username, PlayerBase player)
        {
            // Only the owner registers and announces itself.
            if (!photonView.isMine)
                return;

            GameManager.RegisterPlayer(netID, player);
            // Looks the player up by the netID just registered, so it must follow RegisterPlayer.
            this.CmdSetUsername(netID, username);

            // Send chat a message, telling them we've joined the magical place called the game.
            Message temp = new Message()
            {
                text = "[INFO]: " + player.DisplayName + " has joined the game!",
                messageType = Message.MESSAGETYPE.INFO
            };

            // Sent through the chat RPC; receivers retype it as PLAYER.
            GetComponent<PlayerChatbox>().InvokeMessage(temp);
        }

        private void CmdSetUsername(uint _playerID, string _username)
        {
            PlayerBase player = GameManager.GetPlayer(_playerID);

            if(player != null)
            {
                player.DisplayName = _username;
            }
            else
            {
                Debug.LogError("Player was not found...");
            }
        }

        /// <summary>
        /// Sets the layer of an object and its children
        /// -> stops as soon as a child contains a Canvas
        /// </summary>
        /// <param name="trans">Transform of object</param>
        /// <param name="name">Name of the Layer</param>
        public static void ChangeLayersRecursively(Transform trans, string name)
        {
            // The layer name must exist in the project's layer settings.
            trans.gameObject.layer = LayerMask.NameToLayer(name);

            foreach(Transform child in trans)
            {
                // This returns rather than skipping, so children after the first Canvas child at
                // this level are left unchanged.
                if (child.GetComponent<Canvas>())
                    return;

                ChangeLayersRecursively(child, name);
            }
        }

        private void OnDisable()
        {
            // Runs on every copy, local and remote, whenever this component is disabled.
            GameManager.UnRegisterPlayer(GetComponent<PlayerBase>().PlayerID);
        }

        public void DisableComponents()
        {
            foreach (Behaviour component in PlayerComponents)
            {
                component.enabled = false;
            }
        }
    }
}
