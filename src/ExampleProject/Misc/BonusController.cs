using UnityEngine;

namespace ExampleProject.Misc
{
    /// <summary>
    /// A bonus lying on the ground; the local player takes it by coming within PickUpRadius.
    /// </summary>
    public class BonusController : MonoBehaviour
    {
        public float PickUpRadius = 1f;
    }
}
