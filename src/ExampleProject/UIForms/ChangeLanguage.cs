/*
 * Language picker form. Init localises the header, wires Cancel, hides the template button, and
 * stores in ShowAvailableLanguages a routine that clones the template once per language passed.
 * Each clone sits beside the template and reports its language through onLanguageButton, so Init
 * must run before ShowAvailableLanguages is called.
 */
using ExampleProject.EnumsLocalized;
using ExampleProject.Interfaces;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ExampleProject.UIForms
{
    public class ChangeLanguage : Base
    {
        public Text ChangeLanguageHeader;
        public Button LanguageCloneableButton;
        public Button CancelButton;

        internal void Init(iLocalizator localizator, Action<SystemLanguage> onLanguageButton, Action onCancelButton)
        {
            localizator.Localize(ChangeLanguageHeader, EnumsLocalized.Texts.ChangeLanguageHeader);
            LanguageCloneableButton.gameObject.SetActive(false);

            CancelButton.onClick.AddListener(() =>
                {
                    onCancelButton();
                });

			ShowAvailableLanguages = (SystemLanguage[] languages) => 
				{
                for (int i = 0; i < languages.Length; i++)
                {
                    // Copied into a local so each button's listener keeps its own language rather
                    // than a shared loop value.
                    var language = languages[i];
                    var button = Instantiate(LanguageCloneableButton) as Button;
                    button.gameObject.SetActive(true);
                    button.transform.SetParent(LanguageCloneableButton.transform.parent);
                    // SetParent keeps world scale by default, so local scale is reset to one to
                    // match the template's siblings.
                    button.transform.localScale = Vector3.one;
                    button.onClick.AddListener(() =>
                    {
                        onLanguageButton(language);
                    });

                    localizator.Localize(button, EnumsLocalized.Buttons.Language, language);
                }

            };
		}

        internal Action<SystemLanguage[]> ShowAvailableLanguages { get; private set; }
    }
}
