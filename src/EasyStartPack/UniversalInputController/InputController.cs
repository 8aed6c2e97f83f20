/*
 * Singleton Unity component that turns held keys and touches into Hit objects each frame and hands
 * them to registered receivers. Byte action codes map to keys through a static 256-entry table.
 * Subscribers list the actions they handle. Each change to subscribers or keys re-sorts them by
 * priority and rebuilds the union of watched actions and keys. Update marks all live hits as End,
 * moves those still present to Hold or adds new ones, dispatches to live subscribers in priority
 * order, then drops hits left in End.
 */
using EasyStartPack.MonoBehaviourExtended;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EasyStartPack.UniversalInputController
{
    internal class InputController : Singletone<InputController>
    {
        internal static bool LockMouseCursor = false;
        /// <summary>
        /// ScreenHit.SetNewPosition reads this as its smoothing window length; 0 or 1 means no
        /// averaging.
        /// </summary>
        internal static byte ScreenHitsMovesSmoothSpan = 0;
        /// <summary>
        /// Any earlier registration of the same receiver is replaced, so subscribing again updates
        /// its actions instead of adding a duplicate.
        /// </summary>
        internal static void SubscribeMe(iUserInputReceiver subscriber, params byte[] handlingActions)
        {
            instance.RegisterSubscriber(new Subscriber(subscriber, handlingActions));
        }
        internal static void UnsubscribeMe(iUserInputReceiver subscriber)
        {
            instance.UnregisterSubscriber(subscriber);
        }
        internal static void DefineActionKey(Enum actionCode, KeyCode key)
        {
            // Convert.ToByte throws if the enum value lies outside 0 to 255.
            DefineActionKey(EnumsToBytes(actionCode)[0], key);
        }
        internal static void DefineActionKey(byte actionCode, KeyCode key)
        {
            definedActionKeys[actionCode] = key;
            instance.SortSubscribersAndUpdateHandlingKeys();
        }
        internal static void DefineActionKeys(KeyCode[] keys)
        {
            // Lookups index this array directly by action byte, so it needs an entry for every
            // code in use.
            definedActionKeys = keys;
            instance.SortSubscribersAndUpdateHandlingKeys();
        }

        internal static KeyCode DefinedActionKey(Enum actionCode)
        {
            return DefinedActionKey(Convert.ToByte(actionCode));
        }
        internal static KeyCode DefinedActionKey(byte actionCode)
        {
            return definedActionKeys[actionCode];
        }
        internal static KeyCode[] DefinedActionKeys{ get { return (KeyCode[])definedActionKeys.Clone(); } }
        static KeyCode[] definedActionKeys = new KeyCode[byte.MaxValue + 1];
        internal static byte[] EnumsToBytes(params Enum[] enums)
        {
            byte[] data = new byte[enums.Length];
            for (int i = 0; i < enums.Length; i++)
            {
               data[i] = Convert.ToByte(enums[i]);
            }
            return data;
        }
        void Start()
        {
            DontDestroyOnLoad(gameObject);
        }
        void Update()
        {
            // Every keyboard hit starts the frame as End; only those whose action is still pressed
            // move back to Hold, so released ones are removed at the end of this frame.
            currentKeyboardHits.ForEach(x => x.SetNewPhase(HitPhases.End));
            HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>(handlingKeyCodes);
            pressedKeys.RemoveWhere(x => !Input.GetKey(x));
            HashSet<byte> pressedActionKeys = new HashSet<byte>(handlingActions);
            // An action counts as pressed when its mapped key is held, so actions sharing one key
            // fire together.
            pressedActionKeys.RemoveWhere(x => !pressedKeys.Contains(definedActionKeys[x]));
            foreach(byte pressedAction in pressedActionKeys)
            {
                List<KeyboardHit> currentHits = currentKeyboardHits.FindAll(x => x.ActionCode == pressedAction);
                if(currentHits.Count == 0)
                {
                    currentKeyboardHits.Add(new KeyboardHit(null, pressedAction));
                }
                else
                {
                    currentHits.ForEach(x => x.SetNewPhase(HitPhases.Hold));
                }
            }
            currentScreenHits.ForEach(x => x.SetNewPhase(HitPhases.End));
            var touches = Input.touches;
            for (int i = 0; i < touches.Length; ++i)
            {
                // Example: a touch at (540, 960) on a 1080×1920 screen becomes (0.5, 0.5).
                var normalizedPosition = new Vector2(touches[i].position.x / Screen.width, touches[i].position.y / Screen.height);
                // A touch in its Began phase never matches, so a reused finger ID starts a fresh
                // hit with a new start point and time; the old hit stays End and is removed.
                ScreenHit hitInfo = currentScreenHits.Find(x => x.HitID == touches[i].fingerId && touches[i].phase != TouchPhase.Began);
                if (hitInfo == null)
                {
                    hitInfo = new ScreenHit((uint)touches[i].fingerId, normalizedPosition, HitTypes.Touch);
                    currentScreenHits.Add(hitInfo);
                }
                else
                {
                    hitInfo.SetNewPhase(HitPhases.Hold);
                    hitInfo.SetNewPosition(normalizedPosition);
                }
            }
            foreach (Subscriber subscriber in subscribers)
            {
                if (subscriber != null)
                {
                    // Unity's overloaded equality makes destroyed objects compare as false here,
                    // so they are skipped; receivers that are not MonoBehaviours always pass.
                    if (!(subscriber.SubscriberInstance is MonoBehaviour) || (subscriber.SubscriberInstance as MonoBehaviour) == true)
                    {
                        // Screen hits are not filtered by action. An ungrabbed hit goes to each
                        // subscriber in turn. Once one grabs it, later subscribers, including
                        // those later in this same frame, no longer receive it.
                        List<ScreenHit> screenHits = currentScreenHits.FindAll(x => x.HitGrabber == subscriber.SubscriberInstance || x.HitGrabber == null);
                        List<KeyboardHit> keyboardHits = currentKeyboardHits.FindAll(x => (x.HitGrabber == subscriber.SubscriberInstance || x.HitGrabber == null) && subscriber.HandlingActions.Contains(x.ActionCode));
                        if (screenHits.Count > 0 || keyboardHits.Count > 0)
                            subscriber.SubscriberInstance.HandleUserInputs(screenHits, keyboardHits);
                        else
                            subscriber.SubscriberInstance.HandleUserInputsNone();
                    }
                }
            }
            // Removal comes after dispatch, so subscribers see each released hit once in its End
            // phase.
            currentKeyboardHits.RemoveAll(x => x.HitPhase == HitPhases.End);
            currentScreenHits.RemoveAll(x => x.HitPhase == HitPhases.End);
        }

        void RegisterSubscriber(Subscriber subscriber)
        {
            subscribers.RemoveAll(x => x.SubscriberInstance == subscriber.SubscriberInstance);
            subscribers.Add(subscriber);
            SortSubscribersAndUpdateHandlingKeys();
        }
        void UnregisterSubscriber(iUserInputReceiver subscriber)
        {
            subscribers.RemoveAll(x => x.SubscriberInstance == subscriber);
            SortSubscribersAndUpdateHandlingKeys();
        }
        void SortSubscribersAndUpdateHandlingKeys()
        {
            // Null and destroyed receivers are dropped before sorting because CompareTo reads the
            // priority from the instance.
            subscribers.RemoveAll(x=> x.SubscriberInstance == null || (x.SubscriberInstance is MonoBehaviour && (x.SubscriberInstance as MonoBehaviour) == false));
            subscribers.Sort();
            handlingKeyCodes = new HashSet<KeyCode>();
            handlingActions = new HashSet<byte>();
            string outputString = "UniversalInputController current state: ";
            foreach(Subscriber subscriber in subscribers)
            {
                foreach(byte actionCode in subscriber.HandlingActions)
                {
                    handlingActions.Add(actionCode);
                    // default(KeyCode) is KeyCode.None, meaning no key is mapped; the action is
                    // logged and no key is watched for it.
                    if(DefinedActionKeys[actionCode] != default(KeyCode))
                    {
                        handlingKeyCodes.Add(DefinedActionKeys[actionCode]);
                    } else
                    {
                        Debug.LogError(string.Format("action code {0} is not registered in defined actions", actionCode));
                    }
                }
                outputString += string.Format("{0} (ord:{1}) => ", subscriber.SubscriberInstance.GetType(), subscriber.SubscriberPriority);
            }
            outputString += string.Format("| keys handling: {0}", handlingKeyCodes.Count);
            Debug.Log(outputString);
        }
        List<Subscriber> subscribers = new List<Subscriber>();
        HashSet<byte> handlingActions = new HashSet<byte>();
        HashSet<KeyCode> handlingKeyCodes = new HashSet<KeyCode>();
        List<ScreenHit> currentScreenHits = new List<ScreenHit>();
        List<KeyboardHit> currentKeyboardHits = new List<KeyboardHit>();
    }
}
