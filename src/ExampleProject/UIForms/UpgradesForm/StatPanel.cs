/*
 * Shows one player stat as an icon, a number and a fill bar, attached under Parent.
 */
using UnityEngine;
using UnityEngine.UI;
using ExampleProject.Enums;
using ExampleProject.DTO;
using ExampleProject.Misc;
using ExampleProject.EnumsLocalized;
using ExampleProject.Data;
using ExampleProject.Interfaces;
using ExampleProject.UI;

namespace ExampleProject.UIForms.UpgradesForm
{
    public class StatPanel: MonoBehaviour
    {
        public Image Image;
        public Text Count;
        public Transform Parent;
        public Image SlideBack;

        internal void Init(PlayerStatsInfo statInfo, EasyStartPack.HelperClasses.Fresh<float> freshStatValue, Sprite image)
        {
            transform.SetParent(Parent);
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            
            Image.sprite = image;

            int max = statInfo.MaxValue;
            freshStatValue.Get(this, delegate(float statValue)
                {
                    Count.text = statValue.ToString();
                    // A float divided by an int is float division, so 25 of a maximum of 100 fills
                    // a quarter; a maximum of 0 gives infinity or NaN rather than an exception.
                    SlideBack.fillAmount = statValue / max;
                });
        }
    }
}
