/*
 * Character creation form. Init localises its texts, wires Create and Cancel, and clones the
 * template button once for each CharacterTypes value. Choosing a type stores it and reveals the
 * Create button, which stays hidden until then. That order is what keeps a selection in place
 * whenever Create is clicked.
 */
using ExampleProject.EnumsLocalized;
using ExampleProject.Interfaces;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ExampleProject.UIForms
{
    public class CreateNewPlayer : Base
    {
        public Text CreatePlayerHeader;
        public Button SelectCharacterTypeCloneableButton;
        public Button CreatePlayerButton;
        public Button CancelButton;

        /// <summary>
        /// Null until a type button is clicked; the Create listener reads .Value, so it relies on
        /// Create staying hidden until then.
        /// </summary>
        private CharacterTypes? selectedCharacterType;

        internal void Init(iLocalizator localizator, Action<EnumsLocalized.CharacterTypes> onCreatePlayerButton, Action onCancelButton)
        {
            localizator.Localize(CreatePlayerHeader, EnumsLocalized.Texts.CreatePlayerHeader);
            localizator.Localize(CreatePlayerButton, EnumsLocalized.Buttons.CreatePlayer);
            localizator.Localize(CancelButton, EnumsLocalized.Buttons.Cancel);

            CreatePlayerButton.onClick.AddListener(() =>
                {
                    onCreatePlayerButton(selectedCharacterType.Value);
                });

            CancelButton.onClick.AddListener(() =>
                {
                    onCancelButton();
                });


            foreach (var item in (EnumsLocalized.CharacterTypes[])System.Enum.GetValues(typeof(EnumsLocalized.CharacterTypes)))
            {

                // Per-iteration copy captured by this clone's listener.
                var characterType = item;
                var button = Instantiate(SelectCharacterTypeCloneableButton) as Button;
                button.gameObject.SetActive(true);
                button.transform.SetParent(SelectCharacterTypeCloneableButton.transform.parent);
                button.transform.localScale = Vector3.one;
                button.onClick.AddListener(() =>
                    {
                        selectedCharacterType = characterType;
                        CreatePlayerButton.gameObject.SetActive(true);
                    });
                localizator.Localize(button, item);
            }

            // Create starts hidden; the template is hidden after cloning, and each clone was
            // activated on its own, so only the clones show.
            CreatePlayerButton.gameObject.SetActive(false);
            SelectCharacterTypeCloneableButton.gameObject.SetActive(false);
        }
    }
}
