// The Photon stand-in's server (not part of PUN): the rooms and players of an in-process Photon server with one local
// client, the queue that delivers PUN callbacks on a later frame, and the host's remote players (for example/ and tests).
using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonServer
    {
        private static readonly List<Room> rooms = new List<Room>();
        private static readonly List<KeyValuePair<int, Action<MonoBehaviourPunCallbacks>>> queue =
            new List<KeyValuePair<int, Action<MonoBehaviourPunCallbacks>>>();
        private static int nextUser;
        private static int nextRoom;
        private static PhotonHandler handler;

        internal static readonly List<MonoBehaviourPunCallbacks> Targets = new List<MonoBehaviourPunCallbacks>();
        internal static bool Connected;
        internal static Room Current;
        internal static Player Local;

        static PhotonServer()
        {
            Reset();
        }

        /// <summary>Every room on the server, for display.</summary>
        public static IEnumerable<Room> Rooms => rooms.ToArray();

        /// <summary>Forgets all rooms, players, queued callbacks and the connection; the local player is new.</summary>
        public static void Reset()
        {
            rooms.Clear();
            queue.Clear();
            Connected = false;
            Current = null;
            nextUser = 1;
            nextRoom = 1;
            Local = NewPlayer(null);
            if (handler)
            {
                UnityEngine.Object.Destroy(handler.gameObject);
            }
            handler = null;
        }

        /// <summary>
        /// A remote player joins the local client's room (roomName null) or the named room, which is made open and
        /// not visible if it does not exist. Returns null if there is no such room to join or it is closed or full.
        /// </summary>
        public static Player RemoteJoin(string nickName, string roomName = null, byte maxPlayers = 4)
        {
            Room room = roomName == null ? Current : Find(roomName);
            if (room == null && roomName == null)
            {
                Debug.Log("RemoteJoin: the local client is in no room.");
                return null;
            }
            if (room == null)
            {
                room = new Room(roomName, maxPlayers, true, false);
                rooms.Add(room);
            }
            if (!room.IsOpen || room.IsFull)
            {
                Debug.Log("RemoteJoin: room " + room.Name + " is " + (room.IsOpen ? "full." : "closed."));
                return null;
            }
            Player player = NewPlayer(nickName);
            Enter(room, player);
            if (room == Current)
            {
                Enqueue(target => target.OnPlayerEnteredRoom(player));
            }
            return player;
        }

        /// <summary>The remote player with that nick name leaves its room; false if there is none.</summary>
        public static bool RemoteLeave(string nickName)
        {
            foreach (Room room in rooms)
            {
                Player player = room.Players.Values.FirstOrDefault(p => p != Local && p.NickName == nickName);
                if (player != null)
                {
                    Exit(room, player);
                    if (room == Current)
                    {
                        Enqueue(target => target.OnPlayerLeftRoom(player));
                    }
                    return true;
                }
            }
            return false;
        }

        internal static Room Find(string name) => rooms.FirstOrDefault(r => r.Name == name);

        internal static Room Create(string name, RoomOptions options)
        {
            while (name == null || Find(name) != null)
            {
                name = "Room#" + nextRoom++;
            }
            Room room = new Room(name, options.MaxPlayers, options.IsOpen, options.IsVisible);
            if (options.CustomRoomProperties != null)
            {
                foreach (KeyValuePair<object, object> entry in options.CustomRoomProperties)
                {
                    room.CustomProperties[entry.Key] = entry.Value;
                }
            }
            rooms.Add(room);
            return room;
        }

        internal static void Enter(Room room, Player player)
        {
            player.ActorNumber = room.NextActor++;
            room.Players[player.ActorNumber] = player;
        }

        internal static void Exit(Room room, Player player)
        {
            room.Players.Remove(player.ActorNumber);
            if (room.Players.Count == 0)
            {
                rooms.Remove(room);
            }
        }

        internal static void Enqueue(Action<MonoBehaviourPunCallbacks> callback)
        {
            queue.Add(new KeyValuePair<int, Action<MonoBehaviourPunCallbacks>>(Time.frameCount, callback));
            if (!handler)
            {
                GameObject holder = new GameObject("PhotonHandler");
                handler = holder.AddComponent<PhotonHandler>();
                UnityEngine.Object.DontDestroyOnLoad(holder);
            }
        }

        // Runs the callbacks queued on an earlier frame; those they queue wait for the next frame.
        internal static void Dispatch()
        {
            var due = queue.Where(entry => entry.Key < Time.frameCount).ToList();
            queue.RemoveAll(entry => entry.Key < Time.frameCount);
            foreach (var entry in due)
            {
                Targets.RemoveAll(target => target == null);
                try
                {
                    foreach (MonoBehaviourPunCallbacks target in Targets.ToArray())
                    {
                        if (target != null)
                        {
                            entry.Value(target);
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }

        private static Player NewPlayer(string nickName)
        {
            string userId = "user" + nextUser++;
            return new Player(userId, nickName ?? "");
        }
    }

    internal sealed class PhotonHandler : MonoBehaviour
    {
        private void Update()
        {
            PhotonServer.Dispatch();
        }
    }
}
