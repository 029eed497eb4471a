// Stand-in for Photon PUN classic and the Photon server. One process holds the room: its RPCs run on the view's
// components here, and the server's side lets the example have another player join and that player's position arrive.
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}

public enum PhotonTargets { All }

public class PunRPC : System.Attribute { }

public class RoomOptions { }

public class TypedLobby { }

public struct PhotonMessageInfo { }

public class PhotonPlayer
{
    public int ID;
    public string NickName;
}

public class PhotonStream
{
    private readonly List<object> data;
    private int read;

    public PhotonStream(bool isWriting, params object[] data)
    {
        this.isWriting = isWriting;
        this.data = data.ToList();
    }

    public bool isWriting { get; }

    public void SendNext(object obj) => data.Add(obj);
    public object ReceiveNext() => data[read++];
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public PhotonPlayer owner;

    public PhotonStream Sent { get; private set; } // what OnPhotonSerializeView wrote in the last frame

    public bool isMine => owner == PhotonNetwork.player;

    /// <summary>
    /// Both overloads ignore the target and at once run the [PunRPC] method of that name on this
    /// object's own components, in this process; PUN sends the call through the server to its
    /// targets.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters) => Call(methodName, parameters);
    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) => Call(methodName, parameters);

    // The server's side: what the owner wrote arrives, read by OnPhotonSerializeView.
    public void Receive(params object[] data) => Serialize(new PhotonStream(false, data));

    private void Call(string methodName, object[] parameters)
    {
        foreach (Component component in gameObject.components)
        {
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && method.IsDefined(typeof(PunRPC)))
                method.Invoke(component, method.GetParameters().Length > parameters.Length ? parameters.Append(new PhotonMessageInfo()).ToArray() : parameters);
        }
    }

    private void LateUpdate()
    {
        if (isMine)
            Serialize(this.Sent = new PhotonStream(true));
    }

    private void Serialize(PhotonStream stream) => gameObject.components.ForEach(c => c.Send("OnPhotonSerializeView", stream, new PhotonMessageInfo()));
}

public static class PhotonNetwork
{
    private static int lastID;

    public static PhotonPlayer player { get; private set; }

    /// <summary>
    /// Connects to nothing, ignores the game version and calls OnConnectedToMaster before
    /// returning. JoinOrCreateRoom likewise calls OnJoinedRoom at once, where PUN calls both back
    /// later.
    /// </summary>
    public static void ConnectUsingSettings(string gameVersion)
    {
        player = new PhotonPlayer { ID = ++lastID };
        Callback("OnConnectedToMaster");
    }

    public static void JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) => Callback("OnJoinedRoom");

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group) => Spawn(prefabName, position, rotation, player);

    // The server's side: another player joins, with the prefab there.
    public static void Join(string nickName, string prefabName, Vector3 position)
    {
        Spawn(prefabName, position, Quaternion.identity, new PhotonPlayer { ID = ++lastID, NickName = nickName }).GetComponent<PhotonView>().Receive(position, Quaternion.identity);
    }

    private static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner)
    {
        GameObject copy = Object.Instantiate(GameObject.All.First(g => g.asset && g.name == prefabName), null);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        copy.GetComponent<PhotonView>().owner = owner;
        return copy;
    }

    private static void Callback(string name)
    {
        foreach (UnityEngine.MonoBehaviour behaviour in Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
            behaviour.Send(name);
    }
}
