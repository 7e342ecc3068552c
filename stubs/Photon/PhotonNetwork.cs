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
        public static Player MasterClient => InRoom ? CurrentRoom.Master : null;
        public static bool IsMasterClient => InRoom && CurrentRoom.Master == LocalPlayer;

        public static string NickName
        {
            get { return LocalPlayer.NickName; }
            set { LocalPlayer.NickName = value; }
        }

        public static bool ConnectUsingSettings()
        {
            PhotonServer.Connected = true;
            PhotonServer.Enqueue(target => target.OnConnectedToMaster());
            return true;
        }

        public static void Disconnect()
        {
            if (!IsConnected)
            {
                return;
            }
            if (InRoom)
            {
                Leave();
            }
            PhotonServer.Connected = false;
            PhotonServer.Enqueue(target => target.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
        }

        /// <summary>Joins an open, visible room with room left whose properties hold every filter (maxPlayers 0: any).</summary>
        public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
        {
            if (!CanMatch("JoinRandomRoom"))
            {
                return false;
            }
            foreach (Room room in PhotonServer.Rooms)
            {
                if (room.IsOpen && room.IsVisible && !room.IsFull &&
                    (expectedMaxPlayers == 0 || room.MaxPlayers == expectedMaxPlayers) &&
                    Matches(room.CustomProperties, expectedCustomRoomProperties))
                {
                    Join(room);
                    return true;
                }
            }
            PhotonServer.Enqueue(target => target.OnJoinRandomFailed(32760, "No match found"));
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null)
        {
            if (!CanMatch("CreateRoom"))
            {
                return false;
            }
            if (roomName != null && PhotonServer.Find(roomName) != null)
            {
                PhotonServer.Enqueue(target => target.OnCreateRoomFailed(32766, "A game with the specified id already exist."));
                return true;
            }
            Room room = PhotonServer.Create(roomName, roomOptions ?? new RoomOptions());
            PhotonServer.Enqueue(target => target.OnCreatedRoom());
            Join(room);
            return true;
        }

        public static bool JoinRoom(string roomName)
        {
            if (!CanMatch("JoinRoom"))
            {
                return false;
            }
            Room room = PhotonServer.Find(roomName);
            if (room == null || !room.IsOpen || room.IsFull)
            {
                short code = room == null ? (short)32758 : !room.IsOpen ? (short)32764 : (short)32765;
                string message = room == null ? "Game does not exist" : !room.IsOpen ? "Game closed" : "Game full";
                PhotonServer.Enqueue(target => target.OnJoinRoomFailed(code, message));
                return true;
            }
            Join(room);
            return true;
        }

        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (!InRoom)
            {
                Debug.LogError("LeaveRoom() failed: the client is in no room.");
                return false;
            }
            Leave();
            PhotonServer.Enqueue(target => target.OnLeftRoom());
            PhotonServer.Enqueue(target => target.OnConnectedToMaster());
            return true;
        }

        private static bool CanMatch(string operation)
        {
            if (!IsConnected || InRoom)
            {
                Debug.LogError(operation + "() failed: the client is " + (InRoom ? "already in a room." : "not connected."));
                return false;
            }
            return true;
        }

        private static bool Matches(Hashtable properties, Hashtable filters)
        {
            if (filters != null)
            {
                foreach (var filter in filters)
                {
                    if (!properties.ContainsKey(filter.Key) || !Equals(properties[filter.Key], filter.Value))
                    {
                        return false;
                    }
                }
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
            PhotonServer.Exit(CurrentRoom, LocalPlayer);
            PhotonServer.Current = null;
        }
    }
}
