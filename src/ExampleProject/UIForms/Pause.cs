/*
 * Pause menu form. Init forwards clicks on Restart, Play and Main Menu to the matching callbacks,
 * then localises the three buttons and the pause text.
 */
using ExampleProject.Interfaces;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ExampleProject.UIForms
{
	public class Pause : Base
	{
        public Button Restart;
        public Button Play;
		public Button MainMenu;
		public Text PauseText;
		internal void Init(iLocalizator localizator, Action onRestartGameButton, Action onMainMenuButton, Action onPlay)
        {
            // Listeners are added, not replaced, so calling Init twice makes each click run its
            // callback twice.
            Restart.onClick.AddListener(() =>
            {
		        onRestartGameButton();
            });
            Play.onClick.AddListener(() =>
            {
		        onPlay();
            });
            MainMenu.onClick.AddListener(() =>
            {
		        onMainMenuButton();
            });
            localizator.Localize(Restart, EnumsLocalized.Buttons.RestartGame);
            localizator.Localize(Play, EnumsLocalized.Buttons.Play);
            localizator.Localize(MainMenu, EnumsLocalized.Buttons.MainMenu);
			localizator.Localize(PauseText, EnumsLocalized.Texts.Pause);
        }
	}
}
