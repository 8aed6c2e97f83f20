/*
 * Drives an in-game HUD. Init wires callbacks from the game progress aggregator that rewrite the
 * health, kills, coins, ammo, camera mode, weapon, reload and respawn widgets whenever those
 * values are delivered. It also hooks the static trigger-event gate so that new-wave and
 * new-weapon events become notifications. Notifications go into a list, and MakeNotification shows
 * one at a time with a scale or slide tween. The tween's completion calls endNotification, which
 * removes that notice and shows the most recently added waiting one. Update refreshes an FPS
 * reading every eighth frame and redraws the player indicators each frame, so Init must run before
 * the first Update.
 */
using System;
using System.Collections.Generic;
using DaikonForge.Tween;
using ExampleProject.Data;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;
using ExampleProject.Interfaces;
using ExampleProject.Misc;
using ExampleProject.Nodes;
using UnityEngine;
using UnityEngine.UI;

namespace ExampleProject.UIForms
{
    public class VRHUD : Base
    {
        /// <summary>
        /// One queued notice: the tween style, optional text keys, an optional image and a suffix
        /// string, all read by MakeNotification to fill the panel.
        /// </summary>
        private class Notification
        {
            internal NotificationType type;
            internal Texts? waveText;
            internal WeaponDescriptions? weaponDescription;
            internal ImageIDs? imageIds;
            internal string param;
        }

        /// <summary>
        /// Timings in seconds: a CenterJump notice lasts 0.7 + 1.0 + 0.3 = 2.0 s and a FromLeft
        /// notice lasts 0.7 + 1.0 + 0.7 = 2.4 s before endNotification runs.
        /// </summary>
        private const float notificationJumpInTime = 0.7f;
        private const float notificationJumpDelayTime = 1.0f;
        private const float notificationJumpOutTime = 0.3f;
        private const float notificationMoveFromLeftIn = 0.7f;
        private const float notificationMoveFromLeftDelay = 1.0f;
        private const float notificationMoveFromLeftOut = 0.7f;

        public Image[] PlayerIndicators;
        public Text PlayerHealth;
        public Text FPSCounter;
        public Text BulletsCounter;
        public Text CameraMode;
        public Text CurrentWeapon;
        public Text CooldownTimer;

        public Text NotificationText;
        public Image NotificationImage;
        public Transform NotificationPanel;
        /// <summary>
        /// Notices that are waiting or on screen; the one on screen is removed only when its exit
        /// tween completes.
        /// </summary>
        List<Notification> notifications;
        /// <summary>
        /// Set from the moment a notice is shown until endNotification runs; while it is set, new
        /// notices stay in the list and NotificationPanelActive ignores calls.
        /// </summary>
        bool notificationPanelBusy;
        /// <summary>
        /// Time.time at the previous FPS sample, used as the start of the next eight-frame
        /// interval.
        /// </summary>
        float lastFrame8Time = 0f;

        public Image ImageHealthField;
        public Text Health;
        public Image WeaponPicture;
        public Image BulletPicture;
        public Text BulletCount;
        public Text WeaponLevel;
        public Text KillsText;
        public Text SimpleCoinsCollectedText;
        public Text SpecialCoinsCollectedText;
        public Image ReloadImage;
        public Sprite ActiveAvatarImage;
        public Sprite DeadAvatarImage;

        /// <summary>
        /// Scale applied after SetNativeSize, so the weapon picture shows at four times its
        /// sprite's pixel size.
        /// </summary>
        float nativeSizeMultiplier = 4f;

        private iLocalizator localizator;
        private ImagesBank imageBank;

        /// <summary>
        /// Built in Init because it needs the aggregator; run from every Update.
        /// </summary>
        private Action PlayersIndicatorUpdater;

        internal void Init(
            iLocalizator localizator,
            DTO.GameSettings currentGameSettings,
            iGameProgressAggregator gameProgressAggregator,
            ImagesBank imageBank)
        {
            this.localizator = localizator;
            this.imageBank = imageBank;
            notifications = new List<Notification>();

            // Both health callbacks capture these locals, so whichever value arrives redraws using
            // the latest copy of the other; e.g. 30 of 120 gives a fill of 0.25. Until the maximum
            // is delivered, healthMax is 0.
            uint healthCurrent = 0;
            uint healthMax = 0;
            Action showHealth = () =>
            {
                localizator.Localize(PlayerHealth, Texts.PlayerHealth, healthCurrent, healthMax);
                Health.text = healthCurrent.ToString();
                ImageHealthField.fillAmount = (float)healthCurrent / (float)healthMax;
            };

            gameProgressAggregator.GetPlayerHealth().Get(PlayerHealth, health =>
            {
                healthCurrent = health;
                showHealth();
            });
            gameProgressAggregator.GetPlayerHealthMax().Get(PlayerHealth, health =>
            {
                healthMax = health;
                showHealth();
            });

            // The kill counter shows the sum of both captured counts, e.g. 2 bosses plus 15 normal
            // shows "17".
            uint killsBosses = 0;
            uint killsNormal = 0;

            Action showKills = () =>
            {
                KillsText.text = (killsBosses + killsNormal).ToString();
            };

            gameProgressAggregator.GetGameKillsBosses().Get(KillsText, kills =>
            {
                killsBosses = kills;
                showKills();
            });

            gameProgressAggregator.GetGameKillsNormal().Get(KillsText, kills =>
            {
                killsNormal = kills;
                showKills();
            });

            gameProgressAggregator.GetCurrencyPacksSimpleCollected().Get(SimpleCoinsCollectedText, c => SimpleCoinsCollectedText.text = c.ToString());
            gameProgressAggregator.GetCurrencyPacksSpecialCollected().Get(SpecialCoinsCollectedText, c => SpecialCoinsCollectedText.text = c.ToString());

            gameProgressAggregator.GetBulletsCount().Get(BulletsCounter, bullets =>
            {
                localizator.Localize(BulletsCounter, Texts.PlayerBulletsLabel, bullets);
                this.BulletCount.text = bullets.ToString();
            });
            // Shows the enum name followed by its byte value divided by ten, e.g. a mode with
            // value 3 reads "<name> (0.3)".
            gameProgressAggregator.GetCurrentCameraMode().Get(CameraMode, mode => CameraMode.text = String.Format("{0} ({1})", mode, ((byte)mode * 0.1f).ToString("0.0")));
            // Holds the latest selected weapon. The level callback's condition compares its own
            // captured weaponID with this value, so the condition turns false once another weapon
            // is selected.
            WeaponIDs currentWeaponID = default(WeaponIDs);
            gameProgressAggregator.GetCurrentWeapon().Get(CurrentWeapon, weaponID =>
            {
                currentWeaponID = weaponID;
                gameProgressAggregator.GetWeaponUpgradeLevel(weaponID).Get(
                    () => weaponID == currentWeaponID,
                    level => 
                    {
                        CurrentWeapon.text = String.Format("{0} ({1})", weaponID, level);
                        this.WeaponLevel.text = level.ToString();
                    });
                // Looks up the settings entry of the current weapon to take its weapon and bullet
                // sprites from the image bank.
                DTO.WeaponInfo weaponInfo = Array.Find(currentGameSettings.Weapons, x => x.WeaponID == currentWeaponID);
                this.WeaponPicture.sprite = imageBank[weaponInfo.WeaponImage];
                this.WeaponPicture.SetNativeSize();
                this.WeaponPicture.transform.localScale = new Vector3(nativeSizeMultiplier, nativeSizeMultiplier, nativeSizeMultiplier);
                this.BulletPicture.sprite = imageBank[weaponInfo.BulletImage];
            }); 

            // Hides the panel at start; this takes effect because busy is still false.
            NotificationPanelActive(false);

            // The reload image drains as progress grows, e.g. progress 0.25 gives a fill of 0.75.
            gameProgressAggregator.GetCurrentReloadingProgress().Get(ReloadImage, progress => this.ReloadImage.fillAmount = 1 - progress);

            // Only NewWave and NewWeaponUsed produce notices; other condition types fall through
            // the switch. The tween style for each comes from the settings mapping.
            TriggerEvent.TriggerEventsGate4HUDNotificator = evnt =>
            {
                switch (evnt.ConditionType)
                {
                    case TriggerConditionTypes.NewWave:
                        // The wave number in ValueX becomes the param that is appended after the
                        // localized text, e.g. wave 3 gives "<text> 3".
                        PushNotification(currentGameSettings.Notifications.GetTypeFromEvent(evnt.ConditionType), Texts.NewWave, param: evnt.ValueX.ToString());
                        break;
                    case TriggerConditionTypes.NewWeaponUsed:
                        // ReferencedId is matched against each weapon's byte id. ValueX is a
                        // 1-based level, so ValueX 1 picks UpgradeLevels[0] and ValueX must be at
                        // least 1.
                        PushNotification(currentGameSettings.Notifications.GetTypeFromEvent(evnt.ConditionType), weaponDescription: Array
                            .Find(currentGameSettings.Weapons, wpn => (byte)wpn.WeaponID == evnt.ReferencedId)
                            .UpgradeLevels[evnt.ValueX - 1].LocalizedDescription);
                        break;
                }
            };

            // The text becomes the localized label, a newline, and the seconds to one decimal. The
            // timer object is hidden below 0.05, e.g. at 0.04.
            gameProgressAggregator.GetDeathCooldownCountdown().Get(CooldownTimer, timer =>
            {
                localizator.Localize(CooldownTimer, Texts.Respawn);
                CooldownTimer.text += "\n" + timer.ToString("0.0");
                CooldownTimer.gameObject.SetActive(timer >= 0.05f);
            });

            PlayersIndicatorUpdater = () =>
            {
                // Each entry is one player's respawn time, taken in the order the collection
                // yields them. Null means alive and gets the active avatar, a value gets the dead
                // avatar, and indicators past the count go fully transparent; e.g. with 2 entries
                // and 4 indicators the last two are hidden.
                var playerTimeInfo = new List<float?>(gameProgressAggregator.GetPlayersRespawnTimes().Values);
                for (int c = 0; c < PlayerIndicators.Length; c++)
                {
                    if (playerTimeInfo.Count > c && playerTimeInfo[c] != null)
                    {
                        PlayerIndicators[c].color = new Color(1,1,1,1);
                        PlayerIndicators[c].sprite = DeadAvatarImage;
                    }
                    else if (playerTimeInfo.Count > c && playerTimeInfo[c] == null)
                    {
                        PlayerIndicators[c].color = new Color(1, 1, 1, 1);
                        PlayerIndicators[c].sprite = ActiveAvatarImage;
                    }
                    else
                    {
                        PlayerIndicators[c].color = new Color(1, 1, 1, 0);
                    }
                }
            };
        }

        void Update()
        {
            // Runs when the low three bits of the frame count are zero, i.e. every eighth frame.
            // The reading is eight frames over the elapsed time, e.g. 8 frames in 0.125 s reads
            // "64.0". The first sample measures from time 0.
            if ((Time.frameCount & 0x7) == 0)
            {
                var cur = Time.time;
                FPSCounter.text = "FPS: " + (8f / (cur - lastFrame8Time)).ToString("##0.0");
                lastFrame8Time = cur;
            }
            PlayersIndicatorUpdater();
        }

        /// <summary>
        /// Clearing the static gate stops trigger events from reaching this HUD after it closes.
        /// </summary>
        public override void OnCloseRequest(Action onReadyToClose)
        {
            base.OnCloseRequest(onReadyToClose);
            TriggerEvent.TriggerEventsGate4HUDNotificator = null;
        }

        void CheckNotificationList()
        {

        }

        /// <summary>
        /// Appends the notice, then tries to show the newest one. If the panel is busy, the notice
        /// stays in the list until endNotification picks it.
        /// </summary>
        void PushNotification(NotificationType type, Texts? waveText = null, WeaponDescriptions? weaponDescription = null, string param = "", ImageIDs? imageIds = null)
        {
            Notification not = new Notification() { type = type, param = param, waveText = waveText, imageIds = imageIds, weaponDescription = weaponDescription };
            notifications.Add(not);
            MakeNotification(notifications[notifications.Count - 1]);
        }

        void MakeNotification(Notification notification)
        {
            // Nothing-type notices are never shown; one is ended at once, so the queue moves on.
            if (notificationPanelBusy) return;
            if (notification.type == NotificationType.Null)
            {
                endNotification(notification);
                return;
            }

            // Each outer tween's OnCompleted starts the exit tween after its delay, and the exit
            // tween's OnCompleted ends the notice. Only these two types schedule endNotification.
            switch (notification.type)
            {
                case NotificationType.CenterJump:
                    // CenterJump grows the panel from zero scale to full size with a bounce, then
                    // shrinks it back to zero.
                    NotificationPanel.localScale = new Vector3(0f, 0f, 0f);
                    NotificationPanel
                        .TweenScale()
                        .SetEndValue(Vector3.one)
                        .SetEasing(TweenEasingFunctions.Bounce)
                        .SetDuration(notificationJumpInTime)
                        .OnCompleted((f) => NotificationPanel
                            .TweenScale().SetEndValue(Vector3.zero)
                            .SetDuration(notificationJumpOutTime)
                            .SetDelay(notificationJumpDelayTime)
                            .OnCompleted((e) =>
                            {
                                endNotification(notification);
                            })
                            .Play())
                        .Play();
                    break;
                case NotificationType.FromLeft:
                    // FromLeft slides the panel from x -3000 to 0, then after the delay on to x
                    // 3000.
                    NotificationPanel
                        .TweenPosition(true)
                        .SetEndValue(new Vector3(0f, 0f, 0f))
                        .SetStartValue(new Vector3(-3000f, 0f, 0f))
                        .SetEasing(TweenEasingFunctions.EaseOutBack)
                        .SetDuration(notificationMoveFromLeftIn)
                        .OnCompleted((f) => NotificationPanel
                            .TweenPosition().SetEndValue(new Vector3(3000f, 0f, 0f))
                            .SetDuration(notificationMoveFromLeftOut)
                            .SetDelay(notificationMoveFromLeftDelay)
                            .SetEasing(TweenEasingFunctions.Bounce)
                            .OnCompleted((e) =>
                            {
                                endNotification(notification);
                            })
                            .Play())
                        .Play();
                    break;
                default:
                    break;
            }

            // The panel is activated before busy is set, because NotificationPanelActive does
            // nothing while busy.
            NotificationPanelActive(true);
            notificationPanelBusy = true;
            // The image is shown only when an image ID was given.
            if (!notification.imageIds.HasValue)
            {
                NotificationImage.gameObject.SetActive(false);
            }
            else
            {
                NotificationImage.gameObject.SetActive(true);
                NotificationImage.sprite = imageBank[notification.imageIds.Value];
            }
            // Both Localize calls write NotificationText, so when both keys are set the weapon
            // description wins. The param is then appended after a space.
            if (notification.waveText.HasValue)
                localizator.Localize(NotificationText, notification.waveText.Value);
            if (notification.weaponDescription.HasValue)
                localizator.Localize(NotificationText, notification.weaponDescription.Value);
            if (notification.param != String.Empty)
                NotificationText.text += " " + notification.param;

        }

        /// <summary>
        /// Clears busy first so MakeNotification can show the next notice, which is the last item
        /// in the list, i.e. the most recently pushed. If a next notice starts, busy is set again
        /// and the hide call is skipped; the panel is then moved to y -950.
        /// </summary>
        void endNotification(Notification notification)
        {
            notificationPanelBusy = false;
            notifications.Remove(notification);
            if (notifications.Count > 0)
                MakeNotification(notifications[notifications.Count - 1]);
            NotificationPanelActive(false);
            NotificationPanel.localPosition = new Vector3(0f, -950f, 0f);
        }

        /// <summary>
        /// Has no effect while a notice is on screen.
        /// </summary>
        void NotificationPanelActive(bool param)
        {
            if (notificationPanelBusy) return;
            NotificationPanel.gameObject.SetActive(param);
        }
    }
}
