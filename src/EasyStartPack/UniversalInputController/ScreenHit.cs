/*
 * Tracks one screen contact in viewport coordinates (0 to 1) with start, previous and current
 * positions, and derives pixel and Y-flipped variants on demand from the current Screen size.
 * SetNewPosition can smooth movement with a moving average over a ring buffer sized by
 * InputController.ScreenHitsMovesSmoothSpan. It also adds up the path length in pixels.
 */
using UnityEngine;

namespace EasyStartPack.UniversalInputController
{
    public class ScreenHit : Hit
    {
        internal Vector2 ViewportPositionPrevious { get; private set; }
        internal Vector2 ViewportPositionCurrent { get; private set; }
        internal Vector2 ViewportPositionStart { get; private set; }
        internal Vector2 ViewportPositionOffsetFromStart { get { return ViewportPositionCurrent - ViewportPositionStart; } }
        internal Vector2 ViewPortPositionOffsetFromPrevious { get { return ViewportPositionCurrent - ViewportPositionPrevious; } }
        /// <summary>
        /// Only viewport values are stored; pixel values are recomputed on each read, so they
        /// follow the current resolution.
        /// </summary>
        internal Vector2 ScreenPositionPrevious { get { return new Vector2(ViewportPositionPrevious.x * Screen.width, ViewportPositionPrevious.y * Screen.height); } }
        internal Vector2 ScreenPositionCurrent { get { return new Vector2(ViewportPositionCurrent.x * Screen.width, ViewportPositionCurrent.y * Screen.height); } }
        internal Vector2 ScreenPositionStart { get { return new Vector2(ViewportPositionStart.x * Screen.width, ViewportPositionStart.y * Screen.height); } }
        internal Vector2 ScreenPositionOffsetFromStart { get { return new Vector2(ViewportPositionOffsetFromStart.x * Screen.width, ViewportPositionOffsetFromStart.y * Screen.height); } }
        internal Vector2 ScreenPositionOffsetFromPrevious { get { return new Vector2(ViewPortPositionOffsetFromPrevious.x * Screen.width, ViewPortPositionOffsetFromPrevious.y * Screen.height); } }

        /// <summary>
        /// Flips Y to a top-left origin: pixel y 100 on a 1920-high screen becomes 1820. The offset
        /// variants below only negate y.
        /// </summary>
        internal Vector2 ScreenPositionYRevertedPrevious { get { var pos = ScreenPositionPrevious; return new Vector2(pos.x, Screen.height- pos.y); } }
        internal Vector2 ScreenPositionYRevertedCurrent { get { var pos = ScreenPositionCurrent; return new Vector2(pos.x, Screen.height - pos.y); } }
        internal Vector2 ScreenPositionYRevertedStart { get { var pos = ScreenPositionStart; return new Vector2(pos.x, Screen.height - pos.y); } }
        internal Vector2 ScreenPositionYRevertedOffsetFromStart { get { var pos = ScreenPositionOffsetFromStart; return new Vector2(pos.x, -pos.y); } }
        internal Vector2 ScreenPositionYRevertedOffsetFromPrevious { get { var pos = ScreenPositionOffsetFromPrevious; return new Vector2(pos.x, -pos.y); } }

        internal HitTypes HitType { get; private set; }
        internal bool IsMouseButton { get { return HitType == HitTypes.MouseLeft || HitType == HitTypes.MouseRight || HitType == HitTypes.MouseMiddle; } }
        internal bool IsMouseButtonOrTouch { get { return IsMouseButton || HitType == HitTypes.Touch; } }
        internal float ScreenTrajectoryLength { get; private set; }
        /// <summary>
        /// Cached copy of the global span; it starts at 0 with an empty buffer.
        /// </summary>
        private byte screenHitsMovesSmoothSpan;
        private Vector2[] viewportPositionsHistory = new Vector2[0];
        private byte nextHistoryIndexToWrite;
        private byte historyOccupancy;
        internal void SetNewPosition(Vector2 ViewportPositionCurrent)
        {
            // Changing the global span discards all history, so averaging restarts with this
            // sample.
            if(screenHitsMovesSmoothSpan != InputController.ScreenHitsMovesSmoothSpan)
            {
                screenHitsMovesSmoothSpan = InputController.ScreenHitsMovesSmoothSpan;
                viewportPositionsHistory = new Vector2[screenHitsMovesSmoothSpan];
                nextHistoryIndexToWrite = 0;
                historyOccupancy = 0;
            }
            // Previous receives the last smoothed position, not the last raw sample.
            ViewportPositionPrevious = this.ViewportPositionCurrent;
            if (screenHitsMovesSmoothSpan > 1)
            {
                viewportPositionsHistory[nextHistoryIndexToWrite] = ViewportPositionCurrent;
                if (historyOccupancy < screenHitsMovesSmoothSpan)
                    historyOccupancy++;
                byte newIndex = (byte)(nextHistoryIndexToWrite + 1);
                nextHistoryIndexToWrite = newIndex == screenHitsMovesSmoothSpan ? (byte)0 : newIndex;
                Vector2 sumOfPositions = Vector2.zero;
                // Indices 0 to occupancy-1 are exactly the filled slots, because the buffer fills
                // from slot 0 and then stays full. With span 3, raw x values 0.3, 0.6 and 0.9 give
                // 0.3, 0.45 and 0.6. A fourth value, 1.2, overwrites slot 0 and gives 0.9. The
                // start position is never in the buffer.
                for (byte i = 0; i < historyOccupancy; i++)
                {
                    sumOfPositions += viewportPositionsHistory[i];
                }
                this.ViewportPositionCurrent = sumOfPositions / historyOccupancy;
            } else
            {
                this.ViewportPositionCurrent = ViewportPositionCurrent;
            }
            // Each step's pixel length is measured between the stored previous and current
            // positions, which are smoothed when averaging is on.
            ScreenTrajectoryLength += ScreenPositionOffsetFromPrevious.magnitude;
        }
        public override string ToString()
        {
            return string.Format("[{0}] pos:{1} type:{4} pow:{2:f1}\ngrab:{3} path:{5:f1}", HitID, ScreenPositionCurrent, HitPower, HitGrabber == null? "no" : HitGrabber.GetType().ToString(), HitType,ScreenTrajectoryLength);
        }
        /// <summary>
        /// Start, previous and current all begin at the same point, so every offset is zero until
        /// the first move.
        /// </summary>
        internal ScreenHit(uint? HitID, Vector2 ViewportPositionStart, HitTypes HitType, float HitPower = 0) : base (HitID, HitPower)
        {
            this.ViewportPositionStart = ViewportPositionStart;
            ViewportPositionCurrent = ViewportPositionStart;
            ViewportPositionPrevious = ViewportPositionStart;
            this.HitType = HitType;
            ScreenTrajectoryLength = 0;
        }
    }

}
