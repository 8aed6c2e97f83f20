/*
 * Sets up one character button in the upgrades form. Init puts it under Parent with a reset local
 * transform and shows the avatar of the first CharacterSettings whose Type matches. A click then
 * passes that character type to the callback.
 */
using ExampleProject.DTO;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ExampleProject.UIForms.UpgradesForm
{
    public class ChageCharacterButton : MonoBehaviour
    {
        public Transform Parent;
        public Image Image;
        public Button Button;

        CharacterTypes charType;

        internal void Init(CharacterTypes _charType, ImagesBank imageBank, CharacterSettings[] playerStats, Action<CharacterTypes> callBack)
        {
            charType = _charType;
            transform.SetParent(Parent);
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            foreach (var stats in playerStats)
            {
                if (stats.Type == charType)
                {
                    // If no settings match, the image keeps its current sprite.
                    Image.sprite = imageBank[stats.CharacterAvatar];
                    break;
                }
            }
            Button.onClick.AddListener(() => callBack(charType));
        }
    }
}
