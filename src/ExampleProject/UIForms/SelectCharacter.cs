/*
 * Shows a carousel of character views for picking a character, and routes the form's buttons to
 * callbacks passed to Init. Init stores the callbacks and views, builds the list of character
 * types in enum order, and subscribes to the player's current character. Each reported character
 * moves every view to its slot and shows only the current view's panel. Next and Previous only
 * work out the neighbouring type and hand it to ChangeCharacter. The upgrades button switches
 * between opening upgrades and opening the map.
 */
using UnityEngine;
using UnityEngine.UI;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;
using System.Collections.Generic;
using System;
using ExampleProject.Interfaces;
using EasyStartPack.HelperClasses;
using ExampleProject.Data;

namespace ExampleProject.UIForms
{
    public class SelectCharacter : Base
    {
        public Button NextButton;
        public Button PreviousButton;
        public Button UpgradesButton;
        public Button BackButton;
        /// <summary>
        /// Flag read by changeButton: 0 means the next call labels the button Upgrades, 1 means
        /// Map. Init calls changeButton once, so the button starts as Upgrades with this flag at 1.
        /// </summary>
        byte upgradeButton = 0;
        /// <summary>
        /// Seconds each view's position tween takes in SetViewNumber.
        /// </summary>
        float duration = 0.4f;

        GameObject[] CharacterViews;
        Transform[] PositionPoints;

        /// <summary>
        /// Position of the current character in CharacterTypesByIndex; only SetViewNumber writes
        /// it.
        /// </summary>
        int currentcharacterIndex;

        List<CharacterTypes> CharacterTypesByIndex;

        iLocalizator localizator;

        System.Action<CharacterTypes> ChangeCharacter;
        System.Action Upgrade;
        System.Action Map;

        PlayerStateFreshDataPack playerStateFreshDataPack;

        internal void Init(iLocalizator localizator,
            PlayerStateFreshDataPack playerStateFreshDataPack,
            Action<CharacterTypes> ChangeCharacter,
            Action Upgrade,
            Action Back,
            Action Map,
            GameObject[] Characters,
            Transform[] Positions
            )
        {
            this.ChangeCharacter = ChangeCharacter;
            this.playerStateFreshDataPack = playerStateFreshDataPack;
            this.localizator = localizator;
            this.Upgrade = Upgrade;
            this.Map = Map;
            CharacterViews = Characters;
            PositionPoints = Positions;

            // SetViews must run before the localization loop below, which reads
            // CharacterTypesByIndex. That loop also needs no more views than enum members, and a
            // Texts member named after each type plus Caption and Desc, or Enum.Parse throws.
            SetViews();
            changeButton();
            NextButton.onClick.AddListener(() => { Next(); });
            PreviousButton.onClick.AddListener(() => { Previous(); });
            BackButton.onClick.AddListener(() => { Back(); });
            

            localizator.Localize(NextButton, Buttons.Next);
            localizator.Localize(PreviousButton, Buttons.Previous);
            localizator.Localize(BackButton, Buttons.MainMenu);

            for (byte i = 0; i < CharacterViews.Length; i++)
            {
                localizator.Localize(CharacterViews[i].transform.Find("Canvas/Panel/Caption").GetComponent<Text>(), (Texts)Enum.Parse(typeof(Texts), CharacterTypesByIndex[i] + "Caption"));
                localizator.Localize(CharacterViews[i].transform.Find("Canvas/Panel/Desc").GetComponent<Text>(), (Texts)Enum.Parse(typeof(Texts), CharacterTypesByIndex[i] + "Desc"));
                localizator.Localize(CharacterViews[i].transform.Find("Canvas/Panel/TextCollect").GetComponent<Text>(), Texts.Collect);
                localizator.Localize(CharacterViews[i].transform.Find("Canvas/Panel/TextGems").GetComponent<Text>(), Texts.Gems);
            }
        }

        /// <summary>
        /// Each click runs the current action and then calls this method again, so the label and
        /// listener alternate: Upgrades, then Map, then Upgrades. RemoveAllListeners keeps one
        /// listener on the button.
        /// </summary>
        void changeButton()
        {
            if (upgradeButton == 0)
            {
                localizator.Localize(UpgradesButton, Buttons.Upgrades);
                UpgradesButton.onClick.RemoveAllListeners();
                UpgradesButton.onClick.AddListener(() => { Upgrade(); changeButton(); });
                upgradeButton = 1;
            }
            else
            {
                localizator.Localize(UpgradesButton, Buttons.Map);
                UpgradesButton.onClick.RemoveAllListeners();
                UpgradesButton.onClick.AddListener(() => { Map(); changeButton(); });
                upgradeButton = 0;
            }
            
        }

        void Next()
        {
            int index = currentcharacterIndex + 1;
            // Wraps past the last type to index 0, e.g. with 3 types, index 2 moves on to 0.
            if (index >= CharacterTypesByIndex.Count)
            {
                index = 0;
            }
                ChangeCharacter(CharacterTypesByIndex[index]);
        }

        void Previous()
        {
            int index = currentcharacterIndex - 1;
            // Wraps from the first type to the last, e.g. with 3 types, index 0 moves back to 2.
            if (index < 0)
            {
                index = CharacterTypesByIndex.Count - 1;
            }
                ChangeCharacter(CharacterTypesByIndex[index]);
        }

        void SetViewNumber(CharacterTypes cType)
        {
            // If cType is not in the list, currentcharacterIndex keeps its old value.
            for (byte i = 0; i < CharacterTypesByIndex.Count; i++)
            {
                if (CharacterTypesByIndex[i] == cType)
                {
                    currentcharacterIndex = i;
                    break;
                }
            }

            for (byte i = 0; i < CharacterTypesByIndex.Count; i++)
            {
                // Slot offset of view i from the current view, wrapped into range. E.g. with 3
                // types and current 1, views 0, 1 and 2 go to points 2, 0 and 1, so the current
                // view moves to PositionPoints[0].
                int point = i - currentcharacterIndex;
                if (point < 0)
                {
                    point = point + CharacterTypesByIndex.Count;
                }
                TweenTransformExtensions.TweenPosition(CharacterViews[i].transform, true).SetEndValue(PositionPoints[point].localPosition).SetDuration(duration).Play();
                if (i != currentcharacterIndex)
                {                    
                    CharacterViews[i].transform.Find("Canvas").gameObject.SetActive(false);
                }
                if (i == currentcharacterIndex)
                {
                    CharacterViews[i].transform.Find("Canvas").gameObject.SetActive(true);
                }
            }
        }

        void SetViews()
        {
            // Enum order sets the carousel order and is paired by index with CharacterViews.
            var values = Enum.GetValues(typeof(CharacterTypes));

            CharacterTypesByIndex = new List<CharacterTypes>();
            for (byte i = 0; i < values.Length; i++)
            {
                CharacterTypesByIndex.Add((CharacterTypes)values.GetValue(i));
            }

            playerStateFreshDataPack.CurrentCharacter.Get(this, character => { SetViewNumber(character); });
        }
    }
}
