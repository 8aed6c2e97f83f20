using UnityEngine;

namespace ExampleProject.Misc
{
    /// <summary>
    /// Moves the camera rig after its target: a fixed point, or a transform followed at an offset.
    /// </summary>
    public class CameraFollow : MonoBehaviour
    {
        private const float fixedPointSpeed = 2f;

        public Transform LeftCameraTransform;
        public Transform RightCameraTransform;
        public Transform UIDummyCameraTransform;

        private Transform target;
        private Vector3 targetPoint;
        private Vector3 distance;
        private Vector3 rotatableOffset;
        private float speed = fixedPointSpeed;
        private float deadZone;

        /// <summary>
        /// Glides to a fixed point.
        /// </summary>
        public void SetTarget(Vector3 position)
        {
            target = null;
            targetPoint = position;
            speed = fixedPointSpeed;
            deadZone = 0f;
        }

        /// <summary>
        /// Follows the target at target + distance + the offset turned with the target. speed is
        /// how fast the gap closes (per second); while the gap is under deadZone the camera rests.
        /// </summary>
        public void SetTarget(Transform target, Vector3 distance, Vector3 rotatableOffset, float speed, float? deadZone)
        {
            this.target = target;
            this.distance = distance;
            this.rotatableOffset = rotatableOffset;
            this.speed = speed;
            this.deadZone = deadZone ?? 0f;
        }

        /// <summary>
        /// Moves there at once and rests there; a target to follow is set afterwards.
        /// </summary>
        public void Jump(Vector3 position)
        {
            SetTarget(position);
            transform.position = position;
        }

        private void LateUpdate()
        {
            if (target)
                targetPoint = target.position + distance + target.rotation * rotatableOffset;
            var gap = targetPoint - transform.position;
            if (gap.magnitude > deadZone)
                transform.position += gap * Mathf.Clamp01(speed * Time.deltaTime);
        }
    }
}
