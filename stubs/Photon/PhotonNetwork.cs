// Stand-in for PUN 2's PhotonNetwork: the local client's calls, answered by the in-process server (PhotonServer.cs)
// with callbacks on a later frame.
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        public static bool IsConnected => PhotonServer.Connected;
        public static Player LocalPlayer => PhotonServer.Local;
        public static Room CurrentRoom => PhotonServer.Current;
        public static bool InRoom => PhotonServer.Current != null;
        public static Player MasterClient => CurrentRoom?.Master;
        public static bool IsMasterClient => InRoom && CurrentRoom.Master == LocalPlayer;

        public static string NickName
        {
            get { return LocalPlayer.NickName; }
            set { LocalPlayer.NickName = value; }
        }

        public static bool ConnectUsingSettings()
        {
            // Here the client counts as connected at once and a second call is not refused,
            // whereas PUN returns false unless disconnected and reports IsConnected only after a
            // server answers.
            PhotonServer.Connected = true;
            PhotonServer.Enqueue(target => target.OnConnectedToMaster());
            return true;
        }

        public static void Disconnect()
        {
            if (IsConnected)
            {
                Leave();
                PhotonServer.Connected = false;
                PhotonServer.Enqueue(target => target.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
            }
        }

        /// <summary>Joins an open, visible room with room left whose properties hold every filter (maxPlayers 0: any).</summary>
        public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
        {
            if (!CanMatch("JoinRandomRoom")) return false;
            foreach (Room room in PhotonServer.Rooms)
            {
                // Filters test every custom property here, while PUN matches only keys listed in
                // CustomRoomPropertiesForLobby.
                if (room.IsOpen && room.IsVisible && !room.IsFull && (expectedMaxPlayers == 0 || room.MaxPlayers == expectedMaxPlayers) &&
                    Matches(room.CustomProperties, expectedCustomRoomProperties))
                {
                    Join(room);
                    return true;
                }
            }
            PhotonServer.Enqueue(target => target.OnJoinRandomFailed(32760, "No match found"));
            return true;
        }

        /// <summary>Creates and joins a room (a null name gets a unique one); a taken name fails.</summary>
        public static bool CreateRoom(string roomName, RoomOptions roomOptions)
        {
            if (!CanMatch("CreateRoom")) return false;
            if (roomName != null && PhotonServer.Find(roomName) != null)
            {
                PhotonServer.Enqueue(target => target.OnCreateRoomFailed(32766, "A game with the specified id already exist."));
                return true;
            }
            Room room = PhotonServer.Create(roomName, roomOptions);
            PhotonServer.Enqueue(target => target.OnCreatedRoom());
            Join(room);
            return true;
        }

        public static bool JoinRoom(string roomName)
        {
            if (!CanMatch("JoinRoom")) return false;
            Room room = PhotonServer.Find(roomName);
            if (room == null) PhotonServer.Enqueue(target => target.OnJoinRoomFailed(32758, "Game does not exist"));
            else if (!room.IsOpen || room.IsFull)
            {
                PhotonServer.Enqueue(target => target.OnJoinRoomFailed(room.IsOpen ? (short)32765 : (short)32764, room.IsOpen ? "Game full" : "Game closed"));
            }
            else
            {
                Join(room);
            }
            return true;
        }

        /// <summary>Leaves the room; as in PUN, the client then gets back to the master server.</summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (!InRoom)
            {
                Debug.LogError("LeaveRoom() failed: the client is in no room.");
                return false;
            }
            // becomeInactive is ignored and the player is always removed, whereas PUN can keep an
            // inactive slot while the room's PlayerTtl lasts.
            Leave();
            PhotonServer.Enqueue(target => target.OnLeftRoom());
            PhotonServer.Enqueue(target => target.OnConnectedToMaster());
            return true;
        }

        private static bool CanMatch(string operation)
        {
            if (IsConnected && !InRoom) return true;
            Debug.LogError(operation + "() failed: the client is " + (InRoom ? "already in a room." : "not connected."));
            return false;
        }

        private static bool Matches(Hashtable properties, Hashtable filters)
        {
            foreach (var filter in filters)
            {
                if (!properties.ContainsKey(filter.Key) || !Equals(properties[filter.Key], filter.Value)) return false;
            }
            return true;
        }

        private static void Join(Room room)
        {
            PhotonServer.Enter(room, LocalPlayer);
            PhotonServer.Current = room;
            PhotonServer.Enqueue(target => target.OnJoinedRoom());
        }

        private static void Leave()
        {
            if (InRoom)
            {
                PhotonServer.Exit(CurrentRoom, LocalPlayer);
                PhotonServer.Current = null;
            }
        }
    }
}
