/*
 * Victory form that localises its caption, message and Main Menu button, and forwards Main Menu
 * clicks to onMainMenuButton.
 */
using ExampleProject.Interfaces;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ExampleProject.UIForms
{
	public class WinGame : Base
	{
		public Button MainMenuButton;
		public Text CaptionLabel;
		public Text Label;

		internal void Init(iLocalizator localizator, Action onMainMenuButton)
		{
			localizator.Localize(MainMenuButton, EnumsLocalized.Buttons.MainMenu);

			localizator.Localize(CaptionLabel, EnumsLocalized.Texts.WooHoo);
			localizator.Localize(Label, EnumsLocalized.Texts.Congrat);


			MainMenuButton.onClick.AddListener(() =>
			{
				onMainMenuButton();
			});
		}
	}
}
