/*
 * Base record for one input contact: it takes an ID, either given or drawn from a shared counter,
 * starts in the Begin phase stamped with the current wall-clock time, and then lets its phase
 * advance and its first grabber be fixed.
 */
using EasyStartPack.MonoBehaviourExtended;
using System;
using UnityEngine;

namespace EasyStartPack.UniversalInputController
{
    public abstract class Hit
    {
        internal uint HitID { get;  private set; }
        internal float HitPower { get; private set; }
        internal DateTime HitStartTime { get; private set; }
        internal float HitDuration { get { return (float)(DateTime.Now - HitStartTime).TotalSeconds; } }
        internal iUserInputReceiver HitGrabber { get; private set; }
        internal HitPhases HitPhase { get; private set; }
        protected static uint HitIDCounter = 0;
        internal Hit(uint? HitID, float HitPower = 0)
        {
            // A null ID takes the next value of a counter shared by all Hit subclasses.
            this.HitID = HitID ?? HitIDCounter++;
            this.HitPower = HitPower;
            HitPhase = HitPhases.Begin;
            HitStartTime = DateTime.Now;
        }
        internal void Grab(iUserInputReceiver grabber)
        {
            // Only the first grabber sticks; later calls change nothing.
            if (HitGrabber == null)
            {
                HitGrabber = grabber;
            }
        }
        internal void SetNewPhase(HitPhases newPhase)
        {
            HitPhase = newPhase;
        }

    }
}
