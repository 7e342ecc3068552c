// Stand-in for Photon Realtime's Player, Room, RoomOptions and DisconnectCause, kept by the in-process
// server (PhotonServer.cs).
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public enum DisconnectCause
    {
        DisconnectByClientLogic
    }

    public class Player
    {
        public string UserId { get; internal set; }
        public string NickName { get; set; }
        public int ActorNumber { get; internal set; }
        public Hashtable CustomProperties { get; set; } = new Hashtable();

        internal Player(string userId, string nickName)
        {
            UserId = userId;
            NickName = nickName;
        }
    }

    public class RoomOptions
    {
        public byte MaxPlayers;
        public bool IsOpen = true;
        public bool IsVisible = true;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby;
        /// <summary>
        /// PublishUserId and PlayerTtl are never read here, while PUN uses them to publish UserIds
        /// in the room and to keep leaving players inactive for a time.
        /// </summary>
        public bool PublishUserId;
        public int PlayerTtl;
    }

    public class Room
    {
        internal int NextActor = 1;

        public string Name { get; }
        public byte MaxPlayers { get; }
        public bool IsOpen { get; set; }
        public bool IsVisible { get; set; }
        public Hashtable CustomProperties { get; } = new Hashtable();
        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public byte PlayerCount => (byte)Players.Count;

        // The creator has actor 1; when the master leaves, the lowest remaining actor takes over.
        internal Player Master => Players.Count == 0 ? null : Players[Players.Keys.Min()];
        internal bool IsFull => MaxPlayers != 0 && Players.Count >= MaxPlayers;

        internal Room(string name, byte maxPlayers, bool isOpen, bool isVisible)
        {
            Name = name;
            MaxPlayers = maxPlayers;
            IsOpen = isOpen;
            IsVisible = isVisible;
        }

        /// <summary>Merges the given keys into CustomProperties and tells the local client.</summary>
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            Hashtable changed = new Hashtable(propertiesToSet);
            // A null value is stored as an entry here, whereas Photon deletes a custom property
            // set to null.
            foreach (KeyValuePair<object, object> entry in changed) CustomProperties[entry.Key] = entry.Value;
            if (PhotonNetwork.CurrentRoom == this)
            {
                PhotonServer.Enqueue(target => target.OnRoomPropertiesUpdate(changed));
            }
            return true;
        }
    }
}
