/*
 * A Hit for one pressed action code, created and advanced by InputController; ToString shows the
 * ID and action code.
 */
using UnityEngine;

namespace EasyStartPack.UniversalInputController
{
    public class KeyboardHit : Hit
    {
        internal byte ActionCode { get; private set; }
        internal KeyboardHit(uint? HitID, byte ActionCode) : base (HitID)
        {
            this.ActionCode = ActionCode;
        }
        public override string ToString()
        {
            return string.Format("[{0}] actionCode:{1}", HitID, ActionCode);
        }

    }
}
