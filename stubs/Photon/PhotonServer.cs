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
        private static readonly List<(int Frame, Action<MonoBehaviourPunCallbacks> Call)> queue =
            new List<(int, Action<MonoBehaviourPunCallbacks>)>();
        private static int nextUser;
        private static int nextRoom;
        private static PhotonHandler handler;

        internal static readonly List<MonoBehaviourPunCallbacks> Targets = new List<MonoBehaviourPunCallbacks>();
        internal static bool Connected;
        internal static Room Current;
        internal static Player Local;

        static PhotonServer() => Reset();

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
            Local = NewPlayer("");
            if (handler) UnityEngine.Object.Destroy(handler.gameObject);
        }

        /// <summary>
        /// A remote player joins the local client's room (roomName null) or the named room, made open and not visible
        /// for 4 players if it does not exist. Returns null (and logs) if there is no room to join or it is closed or full.
        /// </summary>
        public static Player RemoteJoin(string nickName, string roomName)
        {
            Room room = roomName == null ? Current : Find(roomName);
            if (room == null && roomName != null)
            {
                room = new Room(roomName, 4, true, false);
                rooms.Add(room);
            }
            if (room == null || !room.IsOpen || room.IsFull)
            {
                Debug.Log(room == null ? "RemoteJoin: the local client is in no room." : "RemoteJoin: room " + room.Name + " is " + (room.IsOpen ? "full." : "closed."));
                return null;
            }
            Player player = NewPlayer(nickName);
            Enter(room, player);
            if (room == Current) Enqueue(target => target.OnPlayerEnteredRoom(player));
            return player;
        }

        /// <summary>The remote player with that nick name leaves its room (false if there is none).</summary>
        public static bool RemoteLeave(string nickName)
        {
            Room room = rooms.FirstOrDefault(r => r.Players.Values.Any(p => p != Local && p.NickName == nickName));
            if (room == null) return false;
            Player player = room.Players.Values.First(p => p != Local && p.NickName == nickName);
            Exit(room, player);
            if (room == Current) Enqueue(target => target.OnPlayerLeftRoom(player));
            return true;
        }

        internal static Room Find(string name) => rooms.FirstOrDefault(r => r.Name == name);

        internal static Room Create(string name, RoomOptions options)
        {
            while (name == null || Find(name) != null)
            {
                name = "Room#" + nextRoom++;
            }
            Room room = new Room(name, options.MaxPlayers, options.IsOpen, options.IsVisible);
            foreach (KeyValuePair<object, object> entry in options.CustomRoomProperties)
            {
                room.CustomProperties[entry.Key] = entry.Value;
            }
            rooms.Add(room);
            return room;
        }

        internal static void Enter(Room room, Player player)
        {
            player.ActorNumber = room.NextActor++;
            room.Players[player.ActorNumber] = player;
        }

        // A room with nobody left is removed.
        internal static void Exit(Room room, Player player)
        {
            room.Players.Remove(player.ActorNumber);
            if (room.Players.Count == 0) rooms.Remove(room);
        }

        internal static void Enqueue(Action<MonoBehaviourPunCallbacks> callback)
        {
            queue.Add((Time.frameCount, callback));
            if (!handler)
            {
                GameObject holder = new GameObject("PhotonHandler");
                handler = holder.AddComponent<PhotonHandler>();
                UnityEngine.Object.DontDestroyOnLoad(holder);
            }
        }

        // Runs, for every registered target still alive, the callbacks queued on an earlier frame; those that they
        // queue wait for the next frame. An exception is logged and ends that one callback, as in PUN's handler.
        internal static void Dispatch()
        {
            var due = queue.Where(entry => entry.Frame < Time.frameCount).ToList();
            queue.RemoveAll(entry => entry.Frame < Time.frameCount);
            foreach (var entry in due)
            {
                Targets.RemoveAll(target => target == null);
                try
                {
                    foreach (MonoBehaviourPunCallbacks target in Targets.ToArray().Where(target => target != null)) entry.Call(target);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }

        private static Player NewPlayer(string nickName) => new Player("user" + nextUser++, nickName);
    }

    internal sealed class PhotonHandler : MonoBehaviour
    {
        private void Update() => PhotonServer.Dispatch();
    }
}
