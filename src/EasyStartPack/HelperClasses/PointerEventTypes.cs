/*
 * Numbers pointer gestures: drag phases, press and release, scroll, clicks and long tap.
 */
using UnityEngine;

namespace EasyStartPack.HelperClasses
{
    enum PointerEventTypes
    {
        BeginDrag = 0, Drag = 1, EndDrag = 2,
        Down = 3, Up = 4,
        Scroll = 5,
        Click = 6, DoubleClick = 7,
        LongTap = 8
    }
}
