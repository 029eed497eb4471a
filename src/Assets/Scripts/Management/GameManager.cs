using Survival.Player;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Management
{
    // GameManager: Keeps the players in the game by their network ID, and the spawn points
    public class GameManager : Singleton<GameManager>
    {
        private static readonly Dictionary<uint, PlayerBase> Players = new Dictionary<uint, PlayerBase>();

        [SerializeField]
        private Transform[] SpawnPoints;

        /// <summary>
        /// Register a player under its network ID
        /// </summary>
        public static void RegisterPlayer(uint _playerID, PlayerBase _player)
        {
            _player.PlayerID = _playerID;
            Players[_playerID] = _player;
        }

        /// <summary>
        /// Find a player by its network ID
        /// </summary>
        /// <returns>The player, or null when none is registered under that ID</returns>
        public static PlayerBase GetPlayer(uint _playerID)
        {
            PlayerBase player;
            return Players.TryGetValue(_playerID, out player) ? player : null;
        }

        /// <summary>
        /// Remove a player from the registered players
        /// </summary>
        public static void UnRegisterPlayer(uint _playerID)
        {
            Players.Remove(_playerID);
        }

        /// <summary>
        /// Position of one of the spawn points
        /// </summary>
        public Vector3 GetSpawnPosition()
        {
            return this.SpawnPoints[Random.Range(0, this.SpawnPoints.Length)].position;
        }
    }
}
