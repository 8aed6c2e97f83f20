// Stand-in for the Photon game server (not part of PUN): an in-process server that holds the rooms
// and sends its answers and room messages to the one local client, which runs them on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// The stand-in of the game server. The local client is one peer; rooms of other (remote) players
/// can be added with AddRemoteRoom, since no second machine exists. Answers and RPCs go into one
/// queue that the hidden "PhotonMono" object runs in its Update, in order, one frame or more after
/// they were sent, while PhotonNetwork.isMessageQueueRunning is true.
/// </summary>
public static class PhotonServer
{
    internal const short GameDoesNotExist = 32758;
    internal const short GameClosed = 32764;
    internal const short GameFull = 32765;
    internal const short GameIdAlreadyExists = 32766;

    private sealed class Message
    {
        internal int Frame;
        internal bool RoomMessage;
        internal Action Run;
    }

    private static readonly List<ServerRoom> rooms = new List<ServerRoom>();
    private static readonly List<Message> queue = new List<Message>();
    private static PhotonHandler handler;

    /// <summary>
    /// Stand-in switch: when false, ConnectUsingSettings ends in OnFailedToConnectToPhoton, and a
    /// client connected online loses its connection on its next frame.
    /// </summary>
    public static bool Reachable = true;

    /// <summary>
    /// Stand-in member: adds a room held by other players (actors 1..playerCount, at least one), so
    /// that it shows in the room list and can be joined. A null name gets a generated one; null
    /// propsListedInLobby lists every custom property. Returns the room name, or null if it exists.
    /// </summary>
    public static string AddRemoteRoom(string name, int playerCount, Hashtable customProperties, string[] propsListedInLobby = null, int maxPlayers = 4, bool isVisible = true, bool isOpen = true)
    {
        var lobbyProps = propsListedInLobby ?? (customProperties == null ? new string[0] : customProperties.Keys.Select(k => k.ToString()).ToArray());
        var room = CreateRoom(name, isVisible, isOpen, maxPlayers, customProperties, lobbyProps);
        if (room == null)
            return null;
        for (int i = 0; i < Math.Max(1, playerCount); i++)
            JoinRoom(room);
        return room.Name;
    }

    /// <summary>Stand-in member: every room the server holds, open or not, listed or not, with all its custom properties.</summary>
    public static RoomInfo[] Rooms()
    {
        return rooms.Select(r => new RoomInfo(r.Name, r.Actors.Count, new Hashtable(r.CustomProperties))).ToArray();
    }

    /// <summary>Stand-in member: a fresh start: no rooms, reachable, nothing queued, the client disconnected and not offline.</summary>
    public static void Reset()
    {
        rooms.Clear();
        queue.Clear();
        Reachable = true;
        PhotonNetwork.ResetClient();
    }

    internal static ServerRoom FindRoom(string name)
    {
        return rooms.FirstOrDefault(r => r.Name == name);
    }

    /// <summary>Makes an empty room; null if the name is taken. A null name gets a generated one (without '_').</summary>
    internal static ServerRoom CreateRoom(string name, bool isVisible, bool isOpen, int maxPlayers, Hashtable customProperties, string[] propsListedInLobby)
    {
        if (name != null && FindRoom(name) != null)
            return null;
        var room = new ServerRoom
        {
            Name = name ?? Guid.NewGuid().ToString(),
            IsVisible = isVisible,
            IsOpen = isOpen,
            MaxPlayers = maxPlayers,
            CustomProperties = new Hashtable(),
            PropsListedInLobby = propsListedInLobby ?? new string[0]
        };
        room.CustomProperties.MergeProperties(customProperties);
        rooms.Add(room);
        return room;
    }

    /// <summary>Why a player can't join the room (code and message as the server gives them), or null.</summary>
    internal static object[] JoinRefusal(ServerRoom room)
    {
        if (room == null)
            return new object[] { GameDoesNotExist, "Game does not exist" };
        if (!room.IsOpen)
            return new object[] { GameClosed, "Game closed" };
        if (room.MaxPlayers > 0 && room.Actors.Count >= room.MaxPlayers)
            return new object[] { GameFull, "Game full" };
        return null;
    }

    /// <summary>Adds an actor to the room and gives its actor number.</summary>
    internal static int JoinRoom(ServerRoom room)
    {
        int actor = room.NextActor++;
        room.Actors.Add(actor);
        return actor;
    }

    /// <summary>Removes the actor; a room with no players left is removed.</summary>
    internal static void LeaveRoom(ServerRoom room, int actor)
    {
        room.Actors.Remove(actor);
        if (room.Actors.Count == 0)
            rooms.Remove(room);
    }

    /// <summary>The lobby's room list: visible rooms, with only the properties listed for the lobby.</summary>
    internal static RoomInfo[] ListRooms()
    {
        return rooms.Where(r => r.IsVisible).Select(r =>
        {
            var listed = new Hashtable();
            foreach (var key in r.PropsListedInLobby)
                if (r.CustomProperties.ContainsKey(key))
                    listed[key] = r.CustomProperties[key];
            return new RoomInfo(r.Name, r.Actors.Count, listed);
        }).ToArray();
    }

    /// <summary>Queues something for the client, run on a later frame. Room messages are dropped when the client leaves the room.</summary>
    internal static void Post(Action run, bool roomMessage)
    {
        EnsureHandler();
        queue.Add(new Message { Frame = Time.frameCount, RoomMessage = roomMessage, Run = run });
    }

    internal static void CancelAll()
    {
        queue.Clear();
    }

    internal static void CancelRoomMessages()
    {
        queue.RemoveAll(m => m.RoomMessage);
    }

    /// <summary>Makes the hidden object that runs the queue, again if it was destroyed (e.g. by Engine.Reset).</summary>
    internal static void EnsureHandler()
    {
        if (handler)
            return;
        var go = new GameObject("PhotonMono");
        UnityEngine.Object.DontDestroyOnLoad(go);
        handler = go.AddComponent<PhotonHandler>();
    }

    /// <summary>Runs, in order, what was queued on earlier frames, while the message queue runs.</summary>
    internal static void Dispatch()
    {
        if (!Reachable)
            PhotonNetwork.ConnectionLost();
        while (queue.Count > 0 && queue[0].Frame < Time.frameCount && PhotonNetwork.isMessageQueueRunning)
        {
            var message = queue[0];
            queue.RemoveAt(0);
            try
            {
                message.Run();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

/// <summary>A room on the stand-in server.</summary>
internal sealed class ServerRoom
{
    internal string Name;
    internal bool IsVisible;
    internal bool IsOpen;
    internal int MaxPlayers;
    internal Hashtable CustomProperties;
    internal string[] PropsListedInLobby;
    internal readonly List<int> Actors = new List<int>();
    internal int NextActor = 1;

    /// <summary>The master client is the player with the lowest actor number.</summary>
    internal int MasterActor
    {
        get { return Actors.Count == 0 ? -1 : Actors.Min(); }
    }
}

/// <summary>The hidden "PhotonMono" object: runs the server's queue and resumes it after PhotonNetwork.LoadLevel.</summary>
internal sealed class PhotonHandler : MonoBehaviour
{
    private void Update()
    {
        PhotonServer.Dispatch();
    }

    private void OnLevelWasLoaded(int level)
    {
        if (PhotonNetwork.networkingPeer.loadingLevelAndPausedNetwork)
        {
            PhotonNetwork.networkingPeer.loadingLevelAndPausedNetwork = false;
            PhotonNetwork.isMessageQueueRunning = true;
        }
    }
}
