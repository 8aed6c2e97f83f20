/*
 * Carries gameplay and interface events as immutable records and routes them through a static hub
 * to four subscriber kinds, each with at most one delegate. Generator methods build an event from
 * a condition type, a ValueX count or amount, an optional referenced id cast from an enum, and an
 * optional world position, then pass it to SendTriggerEvent. That method delivers the event at
 * once to each kind that has a delegate and buffers it for each kind that has none. Setting a
 * delegate through a gate property replays that kind's buffer in order; setting null unsubscribes
 * the kind and starts a new buffer.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ExampleProject.EnumsLocalized;
using ExampleProject.Enums;

namespace ExampleProject.Data
{
    internal class TriggerEvent
    {
        internal readonly TriggerConditionTypes ConditionType;
        /// <summary>
        /// Count or amount: 1 for simple occurrences, otherwise damage, health lost, wave number,
        /// weapon level or money spent, depending on the generator.
        /// </summary>
        internal readonly uint ValueX;
        /// <summary>
        /// An enum value cast to uint (weapon, character, enemy, currency, bonus, window or perk
        /// id), or the level number for LevelLoaded. It is null when the event has no subject.
        /// </summary>
        internal readonly uint? ReferencedId;
        /// <summary>
        /// Null for wave, game-flow and interface events.
        /// </summary>
        internal readonly Vector3? EventWorldPosition;
        /// <summary>
        /// Every generator shown passes null here.
        /// </summary>
        internal readonly Dictionary<ScopeTypes, Guid> Scopes;
        /// <summary>
        /// Cached list of subscriber kinds, filled on the first send and walked in declaration
        /// order.
        /// </summary>
        static MySubscribers[] allMySubscriberTypes;

        /// <summary>
        /// Protected, so only this class and its subclasses build events. Every field is set once
        /// here.
        /// </summary>
        protected TriggerEvent(TriggerConditionTypes conditionType, uint ValueX, uint? referencedId, Vector3? eventWorldPosition, Dictionary<ScopeTypes, Guid> scopes)
        {
            ConditionType = conditionType;
            this.ValueX = ValueX;
            ReferencedId = referencedId;
            EventWorldPosition = eventWorldPosition;
            Scopes = scopes;
        }

        #region subscribing logic

        /// <summary>
        /// Each member is one subscription slot, and SendTriggerEvent delivers to or buffers for
        /// every member. A new member can only ever be subscribed if it also gets a matching gate
        /// property.
        /// </summary>
        enum MySubscribers
        {
            TriggerNode,
            AudioNode,
            CameraShaker,
            HUDNotificator
        }

        /// <summary>
        /// One delegate per kind; a new assignment replaces the old one rather than combining with
        /// it.
        /// </summary>
        static Dictionary<MySubscribers, Action<TriggerEvent>> existingSubscribers = new Dictionary<MySubscribers, Action<TriggerEvent>>();
        /// <summary>
        /// Each list grows by one for every event sent while its kind has no delegate.
        /// </summary>
        static Dictionary<MySubscribers, List<TriggerEvent>> triggerEventsQueue = new Dictionary<MySubscribers, List<TriggerEvent>>();

        /// <summary>
        /// Private overload with ValueX defaulting to 1, the same value most generators pass.
        /// </summary>
        static void Raise(TriggerConditionTypes conditionType, uint valueX = 1, uint? referencedId = null, Vector3? worldPosition = null, Dictionary<ScopeTypes, Guid> scopes = null)
        {
            SendTriggerEvent(new TriggerEvent(conditionType, valueX, referencedId, worldPosition, scopes));
        }

        static void Raise(TriggerEvent evnt)
        {
            SendTriggerEvent(evnt);
        }

        #region join and leave methods 

        /// <summary>
        /// Write-only gates: assigning a delegate subscribes that kind, and assigning null
        /// unsubscribes it.
        /// </summary>
        internal static Action<TriggerEvent> TriggerEventsGate4TriggerNode { set { SetSubscriber(MySubscribers.TriggerNode, value); } }
        internal static Action<TriggerEvent> TriggerEventsGate4AudioNode { set { SetSubscriber(MySubscribers.AudioNode, value); } }
        internal static Action<TriggerEvent> TriggerEventsGate4CameraShaker { set { SetSubscriber(MySubscribers.CameraShaker, value); } }
        internal static Action<TriggerEvent> TriggerEventsGate4HUDNotificator { set { SetSubscriber(MySubscribers.HUDNotificator, value); } }

        static void SetSubscriber(MySubscribers subscriberType, Action<TriggerEvent> subscriber)
        {
            // Assigning null to a kind that was never subscribed does nothing.
            if (subscriber == null)
            {
                if (existingSubscribers.ContainsKey(subscriberType))
                {
                    existingSubscribers.Remove(subscriberType);
                    // A new empty buffer makes later events queue up until the next subscriber
                    // arrives.
                    triggerEventsQueue.Add(subscriberType, new List<TriggerEvent>());
                }
            }
            else
            {
                // The delegate is registered before the replay, so sends made from this point go
                // straight to it.
                existingSubscribers[subscriberType] = subscriber;
                //if for some reason subscribeling action why something already accumulated - just execute them
                if (triggerEventsQueue.ContainsKey(subscriberType))
                {
                    // Events are replayed in the order they were sent. For example, two EnemySpawn
                    // events and a NewWave sent before the audio gate is set reach the new
                    // delegate, in that order, at assignment time.
                    triggerEventsQueue[subscriberType].ForEach(x => subscriber.Invoke(x));
                    // Removing the key keeps replayed events from being delivered a second time.
                    triggerEventsQueue.Remove(subscriberType);
                }
            }
        }
        #endregion

        protected static void SendTriggerEvent(TriggerEvent triggerEvent)
        {
            // Enum.GetValues runs once, and the result is reused by later sends.
            if (allMySubscriberTypes == null)
                allMySubscriberTypes = (MySubscribers[])Enum.GetValues(typeof(MySubscribers));

            // Every kind receives each event, either now or later from its buffer. An event raised
            // while only TriggerNode listens is delivered once and stored three times.
            for (int i = 0; i < allMySubscriberTypes.Length; i++)
            {
                if (existingSubscribers.ContainsKey(allMySubscriberTypes[i]))
                {
                    existingSubscribers[allMySubscriberTypes[i]].Invoke(triggerEvent);
                }
                else
                {
                    // The buffer is created on the first event for a kind that has never
                    // subscribed.
                    if (!triggerEventsQueue.ContainsKey(allMySubscriberTypes[i]))
                        triggerEventsQueue.Add(allMySubscriberTypes[i], new List<TriggerEvent>());
                    triggerEventsQueue[allMySubscriberTypes[i]].Add(triggerEvent);
                }
            }
        }
        #endregion

        #region generator methods
        /// <summary>
        /// Total damage goes in ValueX and the weapon id in ReferencedId.
        /// </summary>
        internal static void CharacterFired(WeaponIDs weaponId, uint summaryDamage, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.CharacterFired, summaryDamage, (uint)weaponId, worldPosition, null));
        }
        /// <summary>
        /// Health lost goes in ValueX and the character type in ReferencedId.
        /// </summary>
        internal static void CharacterHitted(uint healthPointsLost, CharacterTypes characterType, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.CharacterHitted, healthPointsLost, (uint)characterType, worldPosition, null));
        }
        internal static void CharacterDied(CharacterTypes characterType, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.CharacterDied, 1, (uint)characterType, worldPosition, null));
        }
        internal static void CharacterRun(CharacterTypes characterType, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.CharacterRun, 1, (uint)characterType, worldPosition, null));
        }
        internal static void CharacterIdle(CharacterTypes characterType, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.CharacterIdle, 1, (uint)characterType, worldPosition, null));
        }
        internal static void CharacterReload(WeaponIDs weaponId, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.CharacterReload, 1, (uint)weaponId, worldPosition, null));
        }
        internal static void CharacterBombCarusel(CharacterTypes characterType, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.CharacterBombCarusel, 1, (uint)characterType, worldPosition, null));
        }
        internal static void CoinCollected(CurrencyTypes currencyType, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.CoinCollected, 1, (uint)currencyType, worldPosition, null));
        }
        internal static void BonusPickedUp(BonusTypes bonusType, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.BonusPickedUp, 1, (uint)bonusType, worldPosition, null));
        }
        internal static void BonusDropped(BonusTypes bonusType, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.BonusDropped, 1, (uint)bonusType, worldPosition, null));
        }
        /// <summary>
        /// The only world event with no reference; only the position says where it happened.
        /// </summary>
        internal static void BombExploded(Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.BombExploded, 1, null, worldPosition, null));
        }
        internal static void ProjectileDead(WeaponIDs weaponId, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.ProjectileDead, 1, (uint)weaponId, worldPosition, null));
        }
        internal static void EnemyFired(EnemyTypes enemyType, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.EnemyFired, 1, (uint)enemyType, worldPosition, null));
        }
        /// <summary>
        /// Mirrors CharacterHitted: health lost in ValueX, enemy type in ReferencedId.
        /// </summary>
        internal static void EnemyHitted(uint healthPointsLost, EnemyTypes enemyType, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.EnemyHitted, healthPointsLost, (uint)enemyType, worldPosition, null));
        }
        internal static void EnemyDied(EnemyTypes enemyType, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.EnemyDied, 1, (uint)enemyType, worldPosition, null));
        }
        internal static void EnemyRun(EnemyTypes enemyType, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.EnemyRun, 1, (uint)enemyType, worldPosition, null));
        }
        internal static void EnemySpawn(EnemyTypes enemyType, Vector3 worldPosition)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.EnemySpawn, 1, (uint)enemyType, worldPosition, null));
        }
        /// <summary>
        /// The wave number goes in ValueX, with no reference or position.
        /// </summary>
        internal static void NewWave(uint waveNumber)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.NewWave, waveNumber, null, null, null));
        }
        /// <summary>
        /// The weapon level goes in ValueX and the weapon id in ReferencedId.
        /// </summary>
        internal static void NewWeaponUsed(WeaponIDs weaponId, uint weaponLevel)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.NewWeaponUsed, weaponLevel, (uint)weaponId, null, null));
        }
        internal static void WaveCompleted(uint waveNumber)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.WaveCompleted, waveNumber, null, null, null));
        }
        internal static void GameOver()
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.GameOver, 1, null, null, null));
        }
        internal static void LevelFinished()
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.LevelFinished, 1, null, null, null));
        }
        internal static void InterfaceButtonClicked()
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.InterfaceButtonClicked, 1, null, null, null));
        }
        internal static void InterfaceButtonHover()
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.InterfaceButtonHover, 1, null, null, null));
        }
        /// <summary>
        /// The window type is the reference, so one condition covers every window.
        /// </summary>
        internal static void InterfaceWindowOpened(UIFormTypes windowType)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.InterfaceWindowOpened, 1, (uint)windowType, null, null));
        }
        internal static void InterfaceWindowClosed(UIFormTypes windowType)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.InterfaceWindowClosed, 1, (uint)windowType, null, null));
        }
        internal static void InterfaceUpgradeBought(PerkIDs perkBought)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.InterfaceUpgradeBought, 1, (uint)perkBought, null, null));
        }
        /// <summary>
        /// The amount spent goes in ValueX and the currency in ReferencedId.
        /// </summary>
        internal static void MoneySpent(CurrencyTypes currencyType, uint moneySpendAmount)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.MoneySpent, moneySpendAmount, (uint)currencyType, null, null));
        }
        internal static void MainMenuLoaded()
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.MainMenuLoaded, 1, null, null, null));
        }
        /// <summary>
        /// Unlike NewWave, the level number goes in ReferencedId and ValueX stays 1.
        /// </summary>
        internal static void LevelLoaded(uint levelNumber)
        {
            SendTriggerEvent(new TriggerEvent(TriggerConditionTypes.LevelLoaded, 1, levelNumber, null, null));
        }
        #endregion

        /// <summary>
        /// A null ReferencedId prints as an empty string, e.g. "event condition: NewWave, count: 3,
        /// refId: ".
        /// </summary>
        public override string ToString()
        {
            return string.Format("event condition: {0}, count: {1}, refId: {2}", ConditionType, ValueX, ReferencedId);
        }

    }


}
