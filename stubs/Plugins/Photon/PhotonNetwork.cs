// Stand-in for Photon PUN classic's PhotonNetwork and NetworkingPeer: the client side, offline
// mode, and the client of the in-process PhotonServer.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>The client's peer: the local player and the level-loading pause flag.</summary>
public class NetworkingPeer
{
    /// <summary>The local player; its ID is the actor number in the room (1 offline), -1 outside a room.</summary>
    public PhotonPlayer mLocalActor = new PhotonPlayer(-1, true);

    /// <summary>When true, the next scene load sets isMessageQueueRunning back to true.</summary>
    public bool loadingLevelAndPausedNetwork;
}

/// <summary>
/// The PUN client. Offline mode makes rooms locally and answers at once. Online, the
/// PhotonServer answers on a later frame (never inside the call); ConnectUsingSettings joins the
/// lobby by itself (autoJoinLobby). Callbacks go to every live MonoBehaviour implementing IPunCallbacks.
/// </summary>
public static class PhotonNetwork
{
    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

    private static readonly List<PhotonView> views = new List<PhotonView>();
    private static bool offline;
    private static PeerState state = PeerState.Disconnected;
    private static Room currentRoom;
    private static ServerRoom serverRoom;
    private static int session;
    private static int lastViewNumber;

    /// <summary>While false, nothing from the server (answers, RPCs) is run; it waits in order.</summary>
    public static bool isMessageQueueRunning { get; set; } = true;

    public static PeerState connectionStateDetailed
    {
        get { return state; }
    }

    /// <summary>The room the client is in, or null.</summary>
    public static Room room
    {
        get { return currentRoom; }
    }

    public static bool isMasterClient
    {
        get { return offline || (serverRoom != null && serverRoom.MasterActor == networkingPeer.mLocalActor.ID); }
    }

    /// <summary>Offline mode: no connection, rooms are made locally. Can only be turned on while disconnected.</summary>
    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline)
                return;
            if (value && state != PeerState.Disconnected)
            {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            offline = value;
            if (value)
            {
                state = PeerState.ConnectedToMaster;
                Callback(c => c.OnConnectedToMaster());
            }
            else
            {
                LeftRoomCleanup();
                state = PeerState.Disconnected;
            }
        }
    }

    /// <summary>Connects to the server; a later frame brings OnConnectedToPhoton and OnJoinedLobby, or OnFailedToConnectToPhoton.</summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (offline)
        {
            Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline.");
            offlineMode = false;
        }
        if (state != PeerState.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
            return false;
        }
        state = PeerState.ConnectingToMasterserver;
        int attempt = ++session;
        PhotonServer.Post(() => AnswerConnect(attempt), false);
        return true;
    }

    private static void AnswerConnect(int attempt)
    {
        if (!PhotonServer.Reachable)
        {
            state = PeerState.Disconnected;
            Callback(c => c.OnFailedToConnectToPhoton(DisconnectCause.ExceptionOnConnect));
            if (attempt == session)
                Callback(c => c.OnDisconnectedFromPhoton());
            return;
        }
        state = PeerState.ConnectedToMaster;
        Callback(c => c.OnConnectedToPhoton());
        if (attempt != session)
            return;
        state = PeerState.JoinedLobby;
        Callback(c => c.OnJoinedLobby());
        if (attempt == session && state == PeerState.JoinedLobby)
            Callback(c => c.OnReceivedRoomListUpdate());
    }

    /// <summary>Leaves any room and disconnects at once; pending answers are dropped. Offline, also ends offline mode.</summary>
    public static void Disconnect()
    {
        session++;
        PhotonServer.CancelAll();
        if (!offline && state == PeerState.Disconnected)
            return;
        offline = false;
        LeftRoomCleanup();
        state = PeerState.Disconnected;
        Callback(c => c.OnDisconnectedFromPhoton());
    }

    /// <summary>Stand-in: the server can't be reached any more. A client connected online times out: it leaves any room, then OnConnectionFail and OnDisconnectedFromPhoton.</summary>
    internal static void ConnectionLost()
    {
        if (offline || state == PeerState.Disconnected || state == PeerState.ConnectingToMasterserver)
            return;
        session++;
        PhotonServer.CancelAll();
        LeftRoomCleanup();
        state = PeerState.Disconnected;
        Callback(c => c.OnConnectionFail(DisconnectCause.TimeoutDisconnect));
        Callback(c => c.OnDisconnectedFromPhoton());
    }

    /// <summary>The rooms listed in the lobby (visible rooms, lobby properties only); empty outside the lobby.</summary>
    public static RoomInfo[] GetRoomList()
    {
        return state == PeerState.JoinedLobby ? PhotonServer.ListRooms() : new RoomInfo[0];
    }

    /// <summary>Creates and joins a room: OnCreatedRoom then OnJoinedRoom, or OnPhotonCreateRoomFailed if the name exists. A null name gets a generated one.</summary>
    public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
    {
        if (offline)
            return EnterOfflineRoom("CreateRoom", roomName, customRoomProperties);
        if (!ReadyForMatchmaking("CreateRoom"))
            return false;
        state = PeerState.Joining;
        PhotonServer.Post(() =>
        {
            var created = PhotonServer.CreateRoom(roomName, isVisible, isOpen, maxPlayers, customRoomProperties, propsToListInLobby);
            if (created == null)
                Failed(c => c.OnPhotonCreateRoomFailed(new object[] { PhotonServer.GameIdAlreadyExists, "A game with the specified id already exist." }));
            else
                EnterServerRoom(created, true);
        }, false);
        return true;
    }

    /// <summary>Joins a room by name: OnJoinedRoom, or OnPhotonJoinRoomFailed if it is missing, closed or full. Offline it makes the room.</summary>
    public static bool JoinRoom(string roomName)
    {
        if (offline)
            return EnterOfflineRoom("JoinRoom", roomName, null);
        if (string.IsNullOrEmpty(roomName))
        {
            Debug.LogError("JoinRoom failed. A roomname is required.");
            return false;
        }
        if (!ReadyForMatchmaking("JoinRoom"))
            return false;
        state = PeerState.Joining;
        PhotonServer.Post(() => JoinOrFail(PhotonServer.FindRoom(roomName)), false);
        return true;
    }

    /// <summary>Joins the room, or creates it (OnCreatedRoom first) when no room has that name.</summary>
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        var options = roomOptions ?? new RoomOptions();
        if (offline)
            return EnterOfflineRoom("JoinOrCreateRoom", roomName, options.customRoomProperties);
        if (string.IsNullOrEmpty(roomName))
        {
            Debug.LogError("JoinOrCreateRoom failed. A roomname is required.");
            return false;
        }
        if (!ReadyForMatchmaking("JoinOrCreateRoom"))
            return false;
        state = PeerState.Joining;
        PhotonServer.Post(() =>
        {
            var existing = PhotonServer.FindRoom(roomName);
            if (existing != null)
                JoinOrFail(existing);
            else
                EnterServerRoom(PhotonServer.CreateRoom(roomName, options.isVisible, true, options.maxPlayers, options.customRoomProperties, options.customRoomPropertiesForLobby), true);
        }, false);
        return true;
    }

    /// <summary>Leaves the room at once: back in the lobby (online) or on the offline master, then OnLeftRoom. The room's network objects are destroyed.</summary>
    public static bool LeaveRoom()
    {
        if (currentRoom == null)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + state);
            return false;
        }
        LeftRoomCleanup();
        state = offline ? PeerState.ConnectedToMaster : PeerState.JoinedLobby;
        Callback(c => c.OnLeftRoom());
        return true;
    }

    /// <summary>Pauses the message queue and loads the scene; the queue runs again once the scene is loaded.</summary>
    public static void LoadLevel(string levelName)
    {
        PhotonServer.EnsureHandler();
        networkingPeer.loadingLevelAndPausedNetwork = true;
        isMessageQueueRunning = false;
        Application.LoadLevel(levelName);
    }

    /// <summary>Clones the prefab at Resources path prefabName and gives it a PhotonView owned by the local player. Null outside a room.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (currentRoom == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + state);
            return null;
        }
        var prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
            return null;
        }
        GameObject made = null;
        PhotonView view = null;
        var owner = networkingPeer.mLocalActor;
        // The view is set up before Awake runs on the new object, as PUN does.
        Engine.DeferAwake(() =>
        {
            made = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
            view = made.GetComponent<PhotonView>() ?? made.AddComponent<PhotonView>();
            lastViewNumber = lastViewNumber % 999 + 1;
            view.viewID = owner.ID * 1000 + lastViewNumber;
            view.owner = owner;
        });
        views.Add(view);
        var info = new PhotonMessageInfo(owner, view);
        foreach (var behaviour in made.GetComponents<MonoBehaviour>())
            Engine.Send(behaviour, "OnPhotonInstantiate", info);
        return made;
    }

    /// <summary>Queues an RPC for the same view on every peer; only this process is a peer.</summary>
    internal static void SendRpc(PhotonView view, string methodName, object[] parameters)
    {
        if (currentRoom == null)
        {
            Debug.LogWarning("RPC \"" + methodName + "\" is not sent: RPCs can only be sent in rooms.");
            return;
        }
        // Sent parameters are serialized: the receiver gets copies of arrays.
        var sent = (parameters ?? new object[0]).Select(p => p is Array a ? a.Clone() : p).ToArray();
        var sender = networkingPeer.mLocalActor;
        PhotonServer.Post(() =>
        {
            if (view)
                view.ExecuteRpc(methodName, sent, sender);
            else
                Debug.LogWarning("Received RPC \"" + methodName + "\" for a PhotonView that does not exist any more.");
        }, true);
    }

    internal static void SetRoomProperties(Room target, Hashtable propertiesToSet)
    {
        if (propertiesToSet == null)
            return;
        var changed = new Hashtable(propertiesToSet);
        target.customProperties.MergeProperties(changed);
        if (target != currentRoom)
            return;
        if (offline)
        {
            Callback(c => c.OnPhotonCustomRoomPropertiesChanged(changed));
            return;
        }
        serverRoom.CustomProperties.MergeProperties(changed);
        PhotonServer.Post(() => Callback(c => c.OnPhotonCustomRoomPropertiesChanged(changed)), true);
    }

    /// <summary>Called by PhotonServer.Reset: disconnected, not offline, no room, queue running.</summary>
    internal static void ResetClient()
    {
        session++;
        offline = false;
        LeftRoomCleanup();
        state = PeerState.Disconnected;
        isMessageQueueRunning = true;
        networkingPeer.loadingLevelAndPausedNetwork = false;
    }

    private static bool ReadyForMatchmaking(string operation)
    {
        if (state == PeerState.JoinedLobby || state == PeerState.ConnectedToMaster)
            return true;
        Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster. State: " + state);
        return false;
    }

    private static bool EnterOfflineRoom(string operation, string roomName, Hashtable customProperties)
    {
        if (currentRoom != null)
        {
            Debug.LogError(operation + " failed. In offline mode you still have to leave a room to enter another.");
            return false;
        }
        var properties = new Hashtable();
        properties.MergeProperties(customProperties);
        networkingPeer.mLocalActor = new PhotonPlayer(1, true);
        currentRoom = new Room(roomName, 1, properties);
        state = PeerState.Joined;
        Callback(c => c.OnCreatedRoom());
        if (currentRoom != null)
            Callback(c => c.OnJoinedRoom());
        return true;
    }

    private static void JoinOrFail(ServerRoom target)
    {
        var refusal = PhotonServer.JoinRefusal(target);
        if (refusal != null)
            Failed(c => c.OnPhotonJoinRoomFailed(refusal));
        else
            EnterServerRoom(target, false);
    }

    private static void Failed(Action<IPunCallbacks> callback)
    {
        state = PeerState.JoinedLobby;
        Callback(callback);
    }

    private static void EnterServerRoom(ServerRoom target, bool created)
    {
        int actor = PhotonServer.JoinRoom(target);
        networkingPeer.mLocalActor = new PhotonPlayer(actor, true);
        serverRoom = target;
        currentRoom = new Room(target.Name, target.Actors.Count, new Hashtable(target.CustomProperties));
        state = PeerState.Joined;
        var joined = currentRoom;
        if (created)
            Callback(c => c.OnCreatedRoom());
        if (currentRoom == joined)
            Callback(c => c.OnJoinedRoom());
    }

    /// <summary>Leaves the server room, drops room messages and destroys the room's network objects.</summary>
    private static void LeftRoomCleanup()
    {
        PhotonServer.CancelRoomMessages();
        if (serverRoom != null)
            PhotonServer.LeaveRoom(serverRoom, networkingPeer.mLocalActor.ID);
        foreach (var view in views)
            if (view)
                UnityEngine.Object.Destroy(view.gameObject);
        views.Clear();
        serverRoom = null;
        currentRoom = null;
        networkingPeer.mLocalActor = new PhotonPlayer(-1, true);
    }

    /// <summary>Calls a PUN callback on every live MonoBehaviour that implements IPunCallbacks.</summary>
    private static void Callback(Action<IPunCallbacks> call)
    {
        foreach (var target in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).OfType<IPunCallbacks>().ToList())
        {
            if (!(target as UnityEngine.Object))
                continue;
            try
            {
                call(target);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
