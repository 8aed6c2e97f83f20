/*
 * Start menu form: Init localises the header and both buttons and wires them. Resume gets a single
 * listener chosen by savedGameExists: with a save it loads the player, without one it creates a
 * new Warrior. Settings always calls onSettingsButton.
 */
using ExampleProject.EnumsLocalized;
using ExampleProject.Data;
using ExampleProject.Enums;
using ExampleProject.Interfaces;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ExampleProject.UIForms
{
	public class LoadGame : Base
	{
		public Text LoadGameHeader;
		public Button ResumeButton;
		public Button SettingsButton;
		
		internal void Init(iLocalizator localizator, Action onLoadPlayerButton, Action<EnumsLocalized.CharacterTypes> onCreatePlayerButton, Action onSettingsButton, bool savedGameExists)
		{
			localizator.Localize(LoadGameHeader, EnumsLocalized.Texts.LoadGameHeader);
			
			localizator.Localize(ResumeButton, EnumsLocalized.Buttons.Play);
			localizator.Localize(SettingsButton, EnumsLocalized.Buttons.Settings);
			
			if (!savedGameExists)
			{
			    ResumeButton.onClick.AddListener(() =>
			    {
			        onCreatePlayerButton(CharacterTypes.Warrior);
			    });
			}
			else
			{
				ResumeButton.onClick.AddListener (() => {
					onLoadPlayerButton ();
				});
			}
            SettingsButton.onClick.AddListener(() => {
	    onSettingsButton();
			});
		}
	}
}
