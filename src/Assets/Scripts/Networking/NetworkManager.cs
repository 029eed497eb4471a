/*
 * Connects on Start, joins or creates the room "Survival" once connected, and on joining spawns
 * the Player prefab at a GameManager spawn point. It then passes the Photon player ID, the
 * username and the player's PlayerBase to PlayerSetup.OnJoinedRoom.
 */
using Survival.Management;
using Survival.Player;
using UnityEngine;

namespace Survival.Networking
{
    // NetworkManager: Connects, joins the room and spawns the local player
    public class NetworkManager : MonoBehaviour
    {
        [SerializeField]
        private string Username = "Player";

        private void Start()
        {
            PhotonNetwork.ConnectUsingSettings("1.0");
        }

        private void OnConnectedToMaster()
        {
            PhotonNetwork.JoinOrCreateRoom("Survival", null, null);
        }

        private void OnJoinedRoom()
        {
            GameObject player = PhotonNetwork.Instantiate("Player", GameManager.Instance.GetSpawnPosition(), Quaternion.identity, 0);
            player.GetComponent<PlayerSetup>().OnJoinedRoom((uint)PhotonNetwork.player.ID, this.Username, player.GetComponent<PlayerBase>());
        }
    }
}
