/*
 * Wraps PhotonNetwork for the game: connecting, listing and creating rooms, joining and moving on
 * to the next room, and changing the map. It reports back through the assigned delegates.
 * Connection progress is held in connectState, which is set to TryToConnect by Connect, Connected
 * by the lobby callback and Disconnect by Disconnect. When a room is joined, OnJoinedRoom pauses
 * the network message queue. It then passes the room's seed, mode and map to
 * onRoomReadyToStartLevel and saves the room name, mode and map. JoinNextRoomOrRestartCurrent
 * later builds on those saved values.
 */
using System;
using UnityEngine;
using EasyStartPack;
using EasyStartPack.NodeSystem;
using EasyStartPack.HelperClasses;
using ExampleProject.Enums;
using ExampleProject.Multiplayer;

namespace ExampleProject.Nodes
{
    public class NetworkNode : NodeBase, IPunCallbacks
    {
        /// <summary>
        /// Carries whether this client made the room, whether it is online, and the seed, mode and
        /// level index read from the room's custom properties.
        /// </summary>
        internal delegate void OnRoomReadyToStartLevel(bool roomJustCreated, bool multiplayerGame, int gameSeed, GameModes gameMode, int levelIndex);

        internal Action onConnectiontoServerFailed = null;
        internal Action onConnectiontoServerSuccess = null;
        internal OnRoomReadyToStartLevel onRoomReadyToStartLevel = null;
        internal Action<int> onPlayerDisconnected = null;

        /// <summary>
        /// Starts as Disconnect; other code reads it through GetConnectFreshState.
        /// </summary>
        private FreshKeeper<ConnectState> connectState = new FreshKeeper<ConnectState>(ConnectState.Disconnect);
        /// <summary>
        /// Null means the outcome is not yet known. JoinRoom and CreateGame preset it,
        /// OnCreatedRoom and OnJoinedRoom fill it only when it is still null, and it is cleared
        /// after each join or failure.
        /// </summary>
        private bool? roomIsJustCreated = null;

        /// <summary>
        /// These three are recorded in OnJoinedRoom and read by JoinNextRoomOrRestartCurrent.
        /// </summary>
        private string lastJoinedRoomName;
        private GameModes LastMode;
        private int lastLevel;


        void Awake()
        {
            // The node begins in offline mode, so Connect only warns until SetOfflineMode has
            // turned offline mode off.
            PhotonNetwork.offlineMode = true;
        }

        protected override void Initialize()
        {

        }

        protected override bool[] EverythingIsReadyForInit()
        {
            // An empty array means no condition has to be met before initialization.
            return new bool[0];
        }

        public Fresh<ConnectState> GetConnectFreshState()
        {
            return connectState.FreshValue;
        }

        /// <summary>
        /// Acts as a toggle. From Disconnect it leaves offline mode and connects. From any other
        /// state it disconnects and returns to offline mode, which is how a failed connection
        /// attempt (state TryToConnect) falls back.
        /// </summary>
        public void SetOfflineMode()
        {
            if(connectState.Value == ConnectState.Disconnect)
            {
                PhotonNetwork.offlineMode = false;
                Connect();
            }
            else
            {
                Disconnect();
                PhotonNetwork.offlineMode = true;
            }
        }

        internal int GetLocalNetworkID()
        {
            return PhotonNetwork.networkingPeer.mLocalActor.ID;
        }

        internal void NetworkLoadLevel(string name)
        {
            PhotonNetwork.LoadLevel(name);
        }

        internal GameObject NetworkInstantiate(NetworkPrefabsList prefab, Vector3 position, Quaternion rotation, int group)
        {
            // The prefab is found by the enum value's name under "Prefabs/".
            return PhotonNetwork.Instantiate("Prefabs/" + prefab.ToString(), position, rotation, group);
        }

        public void Connect()
        {
            if(!PhotonNetwork.offlineMode)
            {
                PhotonNetwork.ConnectUsingSettings(null);
                connectState.Value = ConnectState.TryToConnect;
            }
            else
                Debug.LogWarning("user in offline Mode");
        }

        public void Disconnect()
        {
            connectState.Value = ConnectState.Disconnect;
            PhotonNetwork.Disconnect();
        }

        internal void ListRoom(Action<RoomData[]> callback)
        {
            RoomData[] roomDataArray;
            if(PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby)
            {
                RoomInfo[] rooms = PhotonNetwork.GetRoomList();
                roomDataArray = new RoomData[0];
                // One flag per map index from 0 to 19, so each map is listed at most once. All
                // Survival rooms share the flag at index 13, so at most one of them is listed.
                bool[] gameModeSlotUsed = new bool[20];
                for(int i = 0; i < rooms.Length; i++)
                    if(rooms[i].playerCount > 0 && rooms[i].playerCount < 4
                       && ((Convert.ToInt32(rooms[i].customProperties["mode"]) == Convert.ToInt32(GameModes.Survival) && !gameModeSlotUsed[13])
                        || (Convert.ToInt32(rooms[i].customProperties["mode"]) == Convert.ToInt32(GameModes.Normal) && IsMapSlotInRange(gameModeSlotUsed, rooms[i].customProperties["map"]) && !gameModeSlotUsed[Convert.ToInt32(rooms[i].customProperties["map"])])))
                    {
                        if(Convert.ToInt32(rooms[i].customProperties["mode"]) == Convert.ToInt32(GameModes.Survival))
                            gameModeSlotUsed[13] = true;
                        else
                            gameModeSlotUsed[Convert.ToInt32(rooms[i].customProperties["map"])] = true;

                        Array.Resize(ref roomDataArray, roomDataArray.Length + 1);
                        roomDataArray[roomDataArray.Length - 1] = new RoomData(4, rooms[i].playerCount, Convert.ToInt32(rooms[i].customProperties["map"].ToString()), rooms[i].name, (GameModes)Convert.ToInt32(rooms[i].customProperties["mode"]));
                    }
            }
            else
            {
                roomDataArray = new RoomData[0];
                Debug.LogWarning("user not connected to lobby");
            }

            callback(roomDataArray);
        }

        private static bool IsMapSlotInRange(bool[] slots, object map)
        {
            int index = Convert.ToInt32(map);
            return index >= 0 && index < slots.Length;
        }

        public void JoinRoom(string name)
        {
            roomIsJustCreated = false;
            PhotonNetwork.JoinRoom(name);
        }

        public void LeaveRoom()
        {
            PhotonNetwork.LeaveRoom();
        }

        internal void CreateGame(GameModes mode, int levelIndex, int seed)
        {
            // Equivalent to offline mode or having joined the lobby.
            if((!PhotonNetwork.offlineMode && PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby) || PhotonNetwork.offlineMode)
            {
                // Only map and mode are exposed to the lobby room list read by ListRoom; the seed
                // is read after joining, in OnJoinedRoom.
                string[] lobbyRoomData = new string[] { "map", "mode" };
                ExitGames.Client.Photon.Hashtable customRoomData;
                customRoomData = new ExitGames.Client.Photon.Hashtable() { { "map", levelIndex }, { "mode", (int)mode }, { "seed", seed } };
                roomIsJustCreated = true;
                // Rooms are created visible and open, with at most 4 players.
                PhotonNetwork.CreateRoom(null, true, true, 4, customRoomData, lobbyRoomData);
            }
            else
                Debug.LogWarning("user not connected to lobby");
        }

        internal void JoinNextRoomOrRestartCurrent(bool nextLevel, int seed)
        {
            // The room name gets a numeric suffix that is incremented. For example "abc_2" becomes
            // "abc_3", and "offline" becomes "offline_1".
            string[] roomName = lastJoinedRoomName.Split('_');
            int roomMissionNumber = 1;
            if(roomName.Length > 1)
                roomMissionNumber = Convert.ToInt32(roomName[1]) + 1;
            lastJoinedRoomName = roomName[0] + "_" + roomMissionNumber;
            string[] lobbyRoomData = new string[] { "map", "mode" };
            ExitGames.Client.Photon.Hashtable customRoomData;
            // With nextLevel the saved map index goes up by one; otherwise the same map is used
            // again with the new seed.
            customRoomData = new ExitGames.Client.Photon.Hashtable() { { "map", lastLevel + (nextLevel ? 1 : 0) }, { "mode", (int)LastMode }, { "seed", seed } };
            PhotonNetwork.JoinOrCreateRoom(lastJoinedRoomName, new RoomOptions() { isVisible = true, maxPlayers = 4, customRoomProperties = customRoomData, customRoomPropertiesForLobby = lobbyRoomData }, TypedLobby.Default);
        }

        public bool ChangeMap(int newMap)
        {
            if(PhotonNetwork.room != null && PhotonNetwork.isMasterClient)
            {
                // Only the map key is sent, and only the master client inside a room may send it.
                ExitGames.Client.Photon.Hashtable customRoomdData = new ExitGames.Client.Photon.Hashtable() { { "map", newMap } };
                PhotonNetwork.room.SetCustomProperties(customRoomdData);
                return true;
            }
            else
            {
                Debug.LogWarning("not in room or isn't MasterClient");
                return false;
            }
        }

        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            SetOfflineMode();
        }

        public virtual void OnJoinedLobby()
        {
            connectState.Value = ConnectState.Connected;
        }

        public virtual void OnCreatedRoom()
        {
            if(!roomIsJustCreated.HasValue)
                roomIsJustCreated = true;
        }

        public virtual void OnJoinedRoom()
        {
            if(!roomIsJustCreated.HasValue)
                roomIsJustCreated = false;
            // Incoming messages stay paused until other code resumes the queue after the level
            // loads.
            PhotonNetwork.isMessageQueueRunning = false;
            PhotonNetwork.networkingPeer.loadingLevelAndPausedNetwork = true;
            // The multiplayer flag is true only when the lobby was reached, so offline rooms
            // report false.
            onRoomReadyToStartLevel((bool)roomIsJustCreated, connectState.Value == ConnectState.Connected, Convert.ToInt32(PhotonNetwork.room.customProperties["seed"]), (GameModes)Convert.ToInt32(PhotonNetwork.room.customProperties["mode"]), Convert.ToInt32(PhotonNetwork.room.customProperties["map"]));
            // Cleared so the next join or create starts from an unknown state.
            roomIsJustCreated = null;
            if(connectState.Value == ConnectState.Connected)
                lastJoinedRoomName = PhotonNetwork.room.name;
            else
                lastJoinedRoomName = "offline";
            LastMode = (GameModes)Convert.ToInt32(PhotonNetwork.room.customProperties["mode"]);
            lastLevel = Convert.ToInt32(PhotonNetwork.room.customProperties["map"]);
        }

        public virtual void OnConnectedToPhoton()
        {
        }

        public virtual void OnConnectedToMaster()
        {
        }

        public virtual void OnLeftRoom()
        {
        }

        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
        }

        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
            // Clears the preset from CreateGame so a later join is not misreported as a newly
            // created room.
            roomIsJustCreated = null;
        }

        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
            roomIsJustCreated = null;
        }

        public virtual void OnLeftLobby()
        {
        }

        public virtual void OnDisconnectedFromPhoton()
        {
        }

        public virtual void OnConnectionFail(DisconnectCause cause)
        {
            // A connection lost after it was made goes back offline, as the toggle does.
            if(connectState.Value != ConnectState.Disconnect)
                SetOfflineMode();
        }

        public virtual void OnPhotonInstantiate(PhotonMessageInfo info)
        {
        }

        public virtual void OnReceivedRoomListUpdate()
        {
        }

        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
        }

        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
            // onPlayerDisconnected is called without a null check, so it must be assigned before
            // any other player leaves.
            onPlayerDisconnected(otherPlayer.ID);
        }

        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
        }

        public virtual void OnPhotonMaxCccuReached()
        {
        }

        public virtual void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
        {
        }

        public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
        {
        }

        public virtual void OnUpdatedFriendList()
        {
        }

        public virtual void OnCustomAuthenticationFailed(string debugMessage)
        {
        }

        public virtual void OnWebRpcResponse(ExitGames.Client.Photon.OperationResponse response)
        {
        }

        public virtual void OnOwnershipRequest(object[] viewAndPlayer)
        {
        }

        public virtual void OnLobbyStatisticsUpdate()
        {
        }
    }
}
