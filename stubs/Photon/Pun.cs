// Stand-in for PUN 2's component side: MonoBehaviourPun, MonoBehaviourPunCallbacks, PhotonView and its RPCs,
// RpcTarget and [PunRPC].
using System;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public enum RpcTarget
    {
        All,
        Others
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute { }

    public class MonoBehaviourPun : MonoBehaviour
    {
        private PhotonView view;

        public PhotonView photonView
        {
            get
            {
                if (view == null) view = GetComponent<PhotonView>();
                // A missing PhotonView is added to this object here, whereas PUN searches this
                // object and its parents and gives null if none is found.
                if (view == null) view = gameObject.AddComponent<PhotonView>();
                return view;
            }
        }
    }

    /// <summary>Gets PUN's callbacks while enabled; they arrive on a later frame than the call that caused them.</summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnEnable()
        {
            if (!PhotonServer.Targets.Contains(this)) PhotonServer.Targets.Add(this);
        }

        public virtual void OnDisable() => PhotonServer.Targets.Remove(this);

        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged) { }
    }

    public class PhotonView : MonoBehaviour
    {
        /// <summary>
        /// All: runs the [PunRPC] method of that name on this object at once. Others: goes to the remote players,
        /// stand-ins that do not answer.
        /// </summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            parameters = parameters ?? new object[0];
            if (target == RpcTarget.Others)
            {
                int others = PhotonNetwork.InRoom ? PhotonNetwork.CurrentRoom.PlayerCount - 1 : 0;
                Debug.Log("RPC " + methodName + " sent to " + others + " other player(s)");
                return;
            }
            // RpcTarget.All runs here even without a joined room, while PUN sends no RPC outside a
            // room unless in offline mode.
            bool found = false;
            foreach (MonoBehaviour component in gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = FindRpc(component.GetType(), methodName);
                if (method == null) continue;
                found = true;
                ParameterInfo[] declared = method.GetParameters();
                object[] arguments = parameters;
                if (declared.Length == 1 && declared[0].ParameterType == typeof(object[]) &&
                    !(parameters.Length == 1 && parameters[0] is object[]))
                {
                    arguments = new object[] { parameters };
                }
                // Only the argument count is checked here; PUN also matches each argument's type
                // to the method's parameters.
                if (declared.Length != arguments.Length)
                {
                    Debug.LogError("RPC " + methodName + " takes " + declared.Length + " argument(s), got " + arguments.Length + ".");
                    continue;
                }
                method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
            if (!found) Debug.LogError("RPC method '" + methodName + "' not found on " + gameObject.name + ".");
        }

        private static MethodInfo FindRpc(Type type, string methodName)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(PunRPC), true));
                if (method != null) return method;
            }
            return null;
        }
    }
}
