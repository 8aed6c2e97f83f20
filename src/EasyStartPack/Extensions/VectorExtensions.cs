using UnityEngine;

namespace EasyStartPack.Extensions
{
    internal static class VectorExtensions
    {
        /// <summary>
        /// The yaw of a direction around Y (0 along +Z, 90 along +X), plus a random spread of up
        /// to +-variance degrees, packed into a short: 32767 stands for 180 degrees. The
        /// receivers multiply by 180/32767 to get the degrees back.
        /// </summary>
        internal static short AsShortAngleAroundY(this Vector3 direction, float variance = 0f)
        {
            float angle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
            if (variance > 0f)
                angle += Random.Range(-variance, variance);
            angle = Mathf.Repeat(angle + 180f, 360f) - 180f;
            return (short)Mathf.Clamp(Mathf.RoundToInt(angle * (32767f / 180f)), -32767, 32767);
        }
    }
}
