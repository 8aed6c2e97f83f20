/*
 * Drives the level-select map: level buttons, a survival button, a single/multiplayer toggle and a
 * buy button, each wired to callbacks passed to Init. Init subscribes to the multiplayer
 * connection state and to the unlocked-level count. Each state change updates a timed status line,
 * the toggle visuals and the map markers. While connected, Update asks for the room list every 5
 * seconds and stores it in rooms. A level or survival click then joins the first matching room by
 * its ID or starts a new game, and the markers show join or create icons with player counts.
 */
using ExampleProject.DTO;
using ExampleProject.EnumsLocalized;
using ExampleProject.Interfaces;
using ExampleProject.UI;
using EasyStartPack.HelperClasses;
using ExampleProject.Enums;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ExampleProject.Data;
using System;
using ExampleProject.Multiplayer;
using ExampleProject.Misc;

namespace ExampleProject.UIForms
{
    public class SelectLevel : Base
    {
        public Button Buy;
        public Text BuyText;
        public Text SelectLevelHeader;
        public Button[] LevelButtons;
        public Button SurvivalModeButton;        
        public Button MultiplayerConnect;
        public Button SinglePlayer;
        public GameObject MultiplayerCheck;
        public Sprite MultiplayerBattleJoin;
        public Sprite MultiplayerBattleChoose;
        public Sprite SingleBattle;
        public Sprite SingleBattleChosen;
        public Sprite MultiplayerBattleCreate;
        public Sprite MultiplayerBattleCreateChoose;
        public Sprite ActiveButton;
        public Sprite NonActiveButton;
        public Sprite SurvivalSingle;
        public Sprite SurvivalSingleChosen;
        public Sprite SurvivalJoin;
        public Sprite SurvivalJoinChosen;
        public Sprite SurvivalCreate;
        public Sprite SurvivalCreateChosen;
        public Text ConnectionStateCapture;

        iLocalizator localizator;

        LevelConfiguration[] levels;

        /// <summary>
        /// Called with a callback that receives the current rooms; Update uses it to refresh rooms.
        /// </summary>
        Action<Action<RoomData[]>> onRoomsDataNeeded;
        Action MultiplayerToggle;
        Action BuyButton;
        /// <summary>
        /// Latest room list; it starts empty, so lookups find nothing before the first poll.
        /// </summary>
        RoomData[] rooms = new RoomData[0];
        /// <summary>
        /// Last state reported by MultiplayerConnectState. It starts at Disconnect, so an initial
        /// Disconnect report shows no status message.
        /// </summary>
        ConnectState currentConnectState = ConnectState.Disconnect;
        /// <summary>
        /// Starts at the current time, so the first poll runs on the first Update after the state
        /// becomes Connected.
        /// </summary>
        DateTime nextRoomsCheckDateTimeUTC = DateTime.UtcNow;
        /// <summary>
        /// Pending coroutine that clears ConnectionStateCapture, kept so that a newer message can
        /// cancel it.
        /// </summary>
        Coroutine clearingNotification;
        private void OnDestroy()
        {
            Debug.Log("OnDestroy InGame");
        }

        internal void Init(iLocalizator localizator,
            PlayerStateFreshDataPack playerStateFreshDataPack,
            LevelConfiguration[] levels,
            byte survivalLevelUnlockedAfterLevel,
            Action<int> onSelectLevelButton,
            Action onSurvivalModeButton,
            Action onMultiplayerToggle,
            Action<string> onSelectMultiplayerGameByID,
            Fresh<ConnectState> MultiplayerConnectState,
            Action<Action<RoomData[]>> onRoomsDataNeeded,
            Action onBuyButton
            )
        {
            Debug.Log("Select level Init");

            // The buy button is hidden when SyranexTrial2.instance reports paid or member status,
            // and shown otherwise.
            if (SyranexTrial2.instance.CheckIsPaid() || SyranexTrial2.instance.CheckIsMember())
            {
                Buy.gameObject.SetActive(false);
            }
            else
            {
                Buy.gameObject.SetActive(true);
            }

            this.localizator = localizator;
            this.levels = levels;
            this.onRoomsDataNeeded = onRoomsDataNeeded;
            this.MultiplayerToggle = onMultiplayerToggle;

            localizator.Localize(SelectLevelHeader, Texts.SelectLevelHeader);
            localizator.Localize(BuyText, Texts.TrialButton);
            localizator.Localize(MultiplayerConnect, Buttons.MultiplayerOn);
            localizator.Localize(SinglePlayer, Buttons.SinglePlayer);

            MultiplayerConnectState.Get(
                this,
                state =>
                {
                    // ConnectionNotification runs before currentConnectState is updated, because
                    // it compares the new state with the previous one.
                    ConnectionNotification(state);
                    this.currentConnectState = state;
                    // Each of the three states sets which toggle button looks active and which
                    // FillImageButton is OFF; while connecting, both are off.
                    if (state == ConnectState.Connected)
                    {
                        MultiplayerCheck.SetActive(true);
                        MultiplayerConnect.transform.GetComponent<FillImageButton>().OFF = true;
                        SinglePlayer.transform.GetComponent<FillImageButton>().OFF = false;
                        MultiplayerConnect.transform.localScale = new Vector3(1, 1, 1);
                        MultiplayerConnect.transform.GetComponent<Image>().sprite = NonActiveButton;
                        SinglePlayer.transform.GetComponent<Image>().sprite = ActiveButton;
                    }

                    if (state == ConnectState.Disconnect)
                    {
                        MultiplayerCheck.SetActive(false);
                        MultiplayerConnect.transform.GetComponent<FillImageButton>().OFF = false;
                        SinglePlayer.transform.GetComponent<FillImageButton>().OFF = true;
                        SinglePlayer.transform.localScale = new Vector3(1, 1, 1);
                        MultiplayerConnect.transform.GetComponent<Image>().sprite = ActiveButton;
                        SinglePlayer.transform.GetComponent<Image>().sprite = NonActiveButton;
                    }

                    if (state == ConnectState.TryToConnect)
                    {
                        MultiplayerCheck.SetActive(false);
                        MultiplayerConnect.transform.GetComponent<FillImageButton>().OFF = true;
                        SinglePlayer.transform.GetComponent<FillImageButton>().OFF = true;
                        SinglePlayer.transform.localScale = new Vector3(1, 1, 1);
                        MultiplayerConnect.transform.localScale = new Vector3(1, 1, 1);
                        MultiplayerConnect.transform.GetComponent<Image>().sprite = NonActiveButton;
                        SinglePlayer.transform.GetComponent<Image>().sprite = NonActiveButton;
                    }

                    // The markers depend on currentConnectState, so they are redrawn after it is
                    // set.
                    UpdateMapMarkers();
                }
            );

            // Both toggle buttons call the same callback; the visuals change only when
            // MultiplayerConnectState reports a new state.
            MultiplayerConnect.onClick.AddListener(() =>
            {
                onMultiplayerToggle();
            }
            );

            SinglePlayer.onClick.AddListener(() =>
            {
                onMultiplayerToggle();
            }
            );

            Buy.onClick.AddListener(() =>
            {
                onBuyButton();

            }
            );

            SurvivalModeButton.onClick.AddListener(
                () =>
                {
                    // Clicks are ignored while a connection attempt is in progress.
                    if (currentConnectState != ConnectState.TryToConnect)
                    {
                        // Survival passes a null level index, so a survival room matches whatever
                        // its map.
                        CheckExistingRoomAndStartGame(GameModes.Survival, null, onSelectMultiplayerGameByID, () => { onSurvivalModeButton(); });
                    }
                });

            for (int i = 0; i < levels.Length; i++)
            {
                // Copy of i, so each listener captures its own index. The loop runs over levels,
                // so LevelButtons needs at least levels.Length entries.
                var levelIndex = i;
                LevelButtons[i].onClick.AddListener(() =>
                    {
                        if (currentConnectState != ConnectState.TryToConnect)
                        {                            
                                CheckExistingRoomAndStartGame(GameModes.Normal, levelIndex, onSelectMultiplayerGameByID, () => { onSelectLevelButton(levelIndex); });
                        }
                    }
                );
            }

            playerStateFreshDataPack.UnlockedLevelsCount.Get(this, unlockedLevelsCount =>
            {
                for (int i = 0; i < LevelButtons.Length; i++)
                {
                    int number = i + 1;
                    // Button i is unlocked when the count reaches i + 1, e.g. a count of 3 turns
                    // on buttons 0, 1 and 2. The child Text's enabled flag also acts as the
                    // unlocked marker that UpdateMapMarkers reads.
                    if (unlockedLevelsCount >= number)
                    {
                        LevelButtons[i].GetComponent<FillImageButton>().SetOn();
                        LevelButtons[i].GetComponentInChildren<Text>().enabled = true;
                    }
                    else
                    {
                        LevelButtons[i].GetComponent<FillImageButton>().SetOff();
                        LevelButtons[i].GetComponentInChildren<Text>().enabled = false;
                    }
                }

                // Survival appears once the unlocked count reaches
                // survivalLevelUnlockedAfterLevel.
                SurvivalModeButton.gameObject.SetActive(unlockedLevelsCount >= survivalLevelUnlockedAfterLevel);
            });
        }

        private void ConnectionNotification(ConnectState state)
        {
            // A repeated report of the same state changes nothing.
            if (state == currentConnectState)
                return;
            // A new status line keeps its full 2 seconds: the last one's clearing is stopped.
            if (clearingNotification != null)
                StopCoroutine(clearingNotification);

            // The connecting message gets no clearing coroutine; it stays until a later state
            // change writes a new message.
            if (state == ConnectState.TryToConnect)
                localizator.Localize(ConnectionStateCapture, Texts.TryToConnect);

            // Connected, or a drop from Connected to Disconnect, shows the Texts entry named after
            // the state and clears after 2 seconds. Enum.Parse throws if Texts has no such name.
            if (state == ConnectState.Connected ||
                (state == ConnectState.Disconnect && currentConnectState == ConnectState.Connected))
            {
                localizator.Localize(ConnectionStateCapture, (Texts)Enum.Parse(typeof(Texts), state.ToString()));
                clearingNotification = StartCoroutine(ClearConnectionNotification());
            }

            // A failed attempt, from TryToConnect to Disconnect, shows the connection error
            // instead.
            if (state == ConnectState.Disconnect && currentConnectState == ConnectState.TryToConnect)
            {
                localizator.Localize(ConnectionStateCapture, Texts.ErrorConnect);
                clearingNotification = StartCoroutine(ClearConnectionNotification());
            }
        }

        IEnumerator ClearConnectionNotification()
        {
            yield return new WaitForSeconds(2f);
            ConnectionStateCapture.text = string.Empty;
        }

        private void Update()
        {
            // Polls only while connected, at most once every 5 seconds. The callback replaces
            // rooms and redraws the markers.
            if (nextRoomsCheckDateTimeUTC < DateTime.UtcNow && currentConnectState == ConnectState.Connected)
            {
                onRoomsDataNeeded(rooms => { this.rooms = rooms; UpdateMapMarkers(); });
                nextRoomsCheckDateTimeUTC = DateTime.UtcNow.AddSeconds(5);
            }
        }

        void CheckExistingRoomAndStartGame(GameModes gameMode, int? levelIndex, System.Action<string> onExistingGameFound, Action onCreateNewGame)
        {
            // Existing rooms are checked only while connected. Otherwise, or when no room matches,
            // onCreateNewGame starts a new game.
            if (currentConnectState == ConnectState.Connected)
                {
                    // Array.Find returns the first match, so if several rooms match, the earliest
                    // one in rooms is joined.
                    var room = Array.Find(rooms, x => RoomMatched(x,gameMode,levelIndex));
                    if (room != null)
                    {
                        onExistingGameFound(room.RoomId);
                        return;
                    }
                }

            onCreateNewGame();
        }

        private bool RoomMatched(RoomData room, GameModes requiredGameMode, int? requiredLevelIndex)
        {
            if (room == null)
                return false;

            // A null required index matches any map; otherwise the room's CurrentMapIndex must
            // equal it.
            if (requiredLevelIndex != null && requiredLevelIndex != room.CurrentMapIndex)
                return false;

            if (room != null && requiredGameMode != room.GameMode)
                return false;

            return true;
        }

        void UpdateMapMarkers()
        {
            // When connected, each button shows its player count, with a join icon if a matching
            // room has players or a create icon if not. When disconnected or connecting, buttons
            // get single-player icons and level labels.
            if (currentConnectState == ConnectState.Connected)
            {
                localizator.Localize(SurvivalModeButton, Buttons.MapMarkerWithStartedMultiplayerGame, GetPlayersCountForLevel(GameModes.Survival, null));
                SurvivalModeButton.transform.Find("Text").GetComponent<Text>().color = Color.black;
                if (GetPlayersCountForLevel(GameModes.Survival, null) > 0)
                {
                    SurvivalModeButton.GetComponent<FillImageButton>().onSprite = SurvivalJoin;
                    SurvivalModeButton.GetComponent<Image>().sprite = SurvivalJoin;
                    // Join icons are 51.2 units, twice the 25.6 used for create and single-player
                    // icons.
                    SurvivalModeButton.GetComponent<RectTransform>().sizeDelta = new Vector2(51.2f, 51.2f);
                    SurvivalModeButton.transform.Find("FillImage").GetComponent<Image>().sprite = SurvivalJoinChosen;
                    SurvivalModeButton.transform.Find("FillImage").GetComponent<RectTransform>().sizeDelta = new Vector2(51.2f, 51.2f);
                    SurvivalModeButton.transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector2(4f, 0);
                }
                else
                {
                    SurvivalModeButton.GetComponent<FillImageButton>().onSprite = SurvivalCreate;
                    SurvivalModeButton.GetComponent<Image>().sprite = SurvivalCreate;
                    SurvivalModeButton.GetComponent<RectTransform>().sizeDelta = new Vector2(25.6f, 25.6f);
                    SurvivalModeButton.transform.Find("FillImage").GetComponent<Image>().sprite = SurvivalCreateChosen;
                    SurvivalModeButton.transform.Find("FillImage").GetComponent<RectTransform>().sizeDelta = new Vector2(25.6f, 25.6f);
                    SurvivalModeButton.transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector2(4f, 0);
                }
                
                for (int i = 0; i < levels.Length; i++)
                {
                    int index = i;

                    int playersCount = GetPlayersCountForLevel(GameModes.Normal, index);
                    // Locked levels keep their icons but still get the player-count label below.
                    if (LevelButtons[i].GetComponentInChildren<Text>().enabled)
                    {
                        if (playersCount > 0)
                        {
                            LevelButtons[i].GetComponent<FillImageButton>().onSprite = MultiplayerBattleJoin;
                            LevelButtons[i].GetComponent<Image>().sprite = MultiplayerBattleJoin;
                            LevelButtons[i].GetComponent<RectTransform>().sizeDelta = new Vector2(51.2f, 51.2f);
                            LevelButtons[i].transform.Find("FillImage").GetComponent<Image>().sprite = MultiplayerBattleChoose;
                            LevelButtons[i].transform.Find("FillImage").GetComponent<RectTransform>().sizeDelta = new Vector2(51.2f, 51.2f);
                            LevelButtons[i].transform.Find("TextStatic").GetComponent<RectTransform>().anchoredPosition = new Vector2(4f, 0);
                        }
                        else
                        {
                            LevelButtons[i].GetComponent<FillImageButton>().onSprite = MultiplayerBattleCreate;
                            LevelButtons[i].GetComponent<Image>().sprite = MultiplayerBattleCreate;
                            LevelButtons[i].GetComponent<RectTransform>().sizeDelta = new Vector2(25.6f, 25.6f);
                            LevelButtons[i].transform.Find("FillImage").GetComponent<Image>().sprite = MultiplayerBattleCreateChoose;
                            LevelButtons[i].transform.Find("FillImage").GetComponent<RectTransform>().sizeDelta = new Vector2(25.6f, 25.6f);
                            LevelButtons[i].transform.Find("TextStatic").GetComponent<RectTransform>().anchoredPosition = new Vector2(4f, 0);
                        }
                    }

                    localizator.Localize(LevelButtons[i], Buttons.MapMarkerWithStartedMultiplayerGame, playersCount);
                }
            }
            else
            {
                localizator.Localize(SurvivalModeButton, Buttons.SurvivalMode);
                SurvivalModeButton.GetComponent<FillImageButton>().onSprite = SurvivalSingle;
                SurvivalModeButton.GetComponent<Image>().sprite = SurvivalSingle;
                SurvivalModeButton.GetComponent<RectTransform>().sizeDelta = new Vector2(25.6f, 25.6f);
                SurvivalModeButton.transform.Find("FillImage").GetComponent<Image>().sprite = SurvivalSingleChosen;
                SurvivalModeButton.transform.Find("FillImage").GetComponent<RectTransform>().sizeDelta = new Vector2(25.6f, 25.6f);
                SurvivalModeButton.transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -16);
                SurvivalModeButton.transform.Find("Text").GetComponent<Text>().color = Color.white;

                for (int i = 0; i < levels.Length; i++)
                {
                    int index = i;
                    // The label drops the first five characters of SceneName, e.g. a 7-character
                    // name keeps its last 2; a name shorter than five characters makes Substring
                    // throw.
                    localizator.Localize(LevelButtons[i], Buttons.SelectLevel, levels[index].SceneName.Substring(5));
                    if (LevelButtons[i].GetComponentInChildren<Text>().enabled)
                    {
                        LevelButtons[i].GetComponent<FillImageButton>().onSprite = SingleBattle;
                        LevelButtons[i].GetComponent<Image>().sprite = SingleBattle;
                        LevelButtons[i].GetComponent<RectTransform>().sizeDelta = new Vector2(25.6f, 25.6f);
                        LevelButtons[i].transform.Find("FillImage").GetComponent<Image>().sprite = SingleBattleChosen;
                        LevelButtons[i].transform.Find("FillImage").GetComponent<RectTransform>().sizeDelta = new Vector2(25.6f, 25.6f);
                        LevelButtons[i].transform.Find("TextStatic").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0);                        
                    }
                }
            }
        }

        int GetPlayersCountForLevel(GameModes gameMode, int? levelIndex)
        {
           var room=Array.Find(rooms,x=>RoomMatched(x,gameMode,levelIndex));
            // No matching room counts as 0 players; otherwise the first match's player count is
            // used.
            return room == null ? 0 : room.CurrentPlayerNumbers;
        }
    }
}
