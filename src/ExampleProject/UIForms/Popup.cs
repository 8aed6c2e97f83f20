/*
 * Generic message form. Init localises the message and clones the hidden template once per entry
 * in popupButtons, in array order. Each clone reports its own PopupButtons value through
 * onPopupButton.
 */
using ExampleProject.EnumsLocalized;
using ExampleProject.Interfaces;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ExampleProject.UIForms
{
	public class Popup : Base
	{
		public Text PopupText;
		public Button PopupCloneableButton;
		
		internal void Init(iLocalizator localizator, Texts localizedText, PopupButtons[] popupButtons, Action<PopupButtons> onPopupButton)
		{
			localizator.Localize(PopupText, localizedText);
			PopupCloneableButton.gameObject.SetActive(false);

			
            for (int i = 0; i < popupButtons.Length; i++)
            {
				// Per-iteration local so each listener reports its own value; an empty array
				// leaves only the message.
				var button = popupButtons[i];
				var newButton = Instantiate(PopupCloneableButton) as Button;
                newButton.gameObject.SetActive(true);
                newButton.transform.SetParent(PopupCloneableButton.transform.parent);
				newButton.transform.localScale = Vector3.one;
				newButton.onClick.AddListener(() =>
				    {
				        onPopupButton(button);
				    });
				localizator.Localize(newButton, button);
			}
		}
	}
}
