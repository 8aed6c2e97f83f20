/*
 * Each frame, if a camera is assigned, turns the object to face away from it, or toward it when
 * ForwardLookAtCamera is set, keeping world up.
 */
using UnityEngine;

namespace ExampleProject.Misc
{
    public class RotateToCamera : MonoBehaviour
    {
        public Transform targetCamera;
        public bool ForwardLookAtCamera;

        void Update()
        {
            if (targetCamera)
            {
                Vector3 dir = transform.position - targetCamera.position;
                transform.rotation = Quaternion.LookRotation(dir * (ForwardLookAtCamera ? -1 : 1), Vector3.up);
            }
        }
    }
}
