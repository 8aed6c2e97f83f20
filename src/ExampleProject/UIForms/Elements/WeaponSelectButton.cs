/*
 * Holds editor-assigned references to one entry's button, image and level label, with no behaviour
 * of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ExampleProject.UIForms.Elements
{
    public class WeaponSelectButton : MonoBehaviour
    {
        public Button Button;
        public Image Image;
        public Text CurrentLevelLabel;
    }
}
