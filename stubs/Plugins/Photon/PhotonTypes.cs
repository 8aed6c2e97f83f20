// Stand-in for the small types of Photon PUN classic: PhotonPlayer, RoomInfo, Room, RoomOptions,
// TypedLobby, PhotonMessageInfo, PeerState, DisconnectCause and the IPunCallbacks interface.
using ExitGames.Client.Photon;

/// <summary>The connection states that the stand-in goes through (a subset of PUN's).</summary>
public enum PeerState
{
    Disconnected,
    ConnectingToMasterserver,
    ConnectedToMaster,
    JoinedLobby,
    Joining,
    Joined
}

/// <summary>Why a connection failed or dropped; the stand-in fails to connect or times out.</summary>
public enum DisconnectCause
{
    ExceptionOnConnect = 1023,
    TimeoutDisconnect = 1040
}

/// <summary>A player in a room; ID is the actor number (1 and up inside a room, -1 outside).</summary>
public class PhotonPlayer
{
    internal readonly bool isLocal;

    internal PhotonPlayer(int id, bool isLocal)
    {
        ID = id;
        this.isLocal = isLocal;
    }

    public int ID { get; private set; }

    public override string ToString()
    {
        return "#" + ID.ToString("00");
    }
}

/// <summary>A room as the lobby lists it: the custom properties are only those listed for the lobby.</summary>
public class RoomInfo
{
    internal RoomInfo(string name, int playerCount, Hashtable customProperties)
    {
        this.name = name;
        this.playerCount = playerCount;
        this.customProperties = customProperties;
    }

    public string name { get; private set; }

    public int playerCount { get; private set; }

    public Hashtable customProperties { get; private set; }
}

/// <summary>The room the client is in (PhotonNetwork.room), with all its custom properties.</summary>
public class Room : RoomInfo
{
    internal Room(string name, int playerCount, Hashtable customProperties) : base(name, playerCount, customProperties)
    {
    }

    /// <summary>Merges the properties into the room (a null value removes one); OnPhotonCustomRoomPropertiesChanged follows.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        PhotonNetwork.SetRoomProperties(this, propertiesToSet);
    }
}

/// <summary>Options for JoinOrCreateRoom.</summary>
public class RoomOptions
{
    public bool isVisible = true;
    public int maxPlayers;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby = new string[0];
}

/// <summary>The lobby a room is listed in; only the default lobby exists.</summary>
public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

/// <summary>Who sent an RPC or instantiation, and through which PhotonView.</summary>
public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;

    internal PhotonMessageInfo(PhotonPlayer sender, PhotonView photonView)
    {
        this.sender = sender;
        this.photonView = photonView;
    }
}

/// <summary>PUN's callbacks; every live MonoBehaviour implementing this gets them.</summary>
public interface IPunCallbacks
{
    void OnConnectedToPhoton();
    void OnLeftRoom();
    void OnMasterClientSwitched(PhotonPlayer newMasterClient);
    void OnPhotonCreateRoomFailed(object[] codeAndMsg);
    void OnPhotonJoinRoomFailed(object[] codeAndMsg);
    void OnCreatedRoom();
    void OnJoinedLobby();
    void OnLeftLobby();
    void OnFailedToConnectToPhoton(DisconnectCause cause);
    void OnConnectionFail(DisconnectCause cause);
    void OnDisconnectedFromPhoton();
    void OnPhotonInstantiate(PhotonMessageInfo info);
    void OnReceivedRoomListUpdate();
    void OnJoinedRoom();
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer);
    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer);
    void OnPhotonRandomJoinFailed(object[] codeAndMsg);
    void OnConnectedToMaster();
    void OnPhotonMaxCccuReached();
    void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged);
    void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps);
    void OnUpdatedFriendList();
    void OnCustomAuthenticationFailed(string debugMessage);
    void OnWebRpcResponse(OperationResponse response);
    void OnOwnershipRequest(object[] viewAndPlayer);
    void OnLobbyStatisticsUpdate();
}
