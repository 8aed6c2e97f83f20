/*
 * Player hub form that keeps the silver coin label current and forwards clicks on the map and
 * upgrades buttons to their callbacks.
 */
using ExampleProject.EnumsLocalized;
using ExampleProject.Data;
using ExampleProject.Enums;
using ExampleProject.Interfaces;
using System;
using UnityEngine;
using UnityEngine.UI;
using EasyStartPack.HelperClasses;

namespace ExampleProject.UIForms
{
	public class Player : Base
	{
		public Text PlayerCoinsLavel;
		public Button MapButton;
		public Button UpgradesButton;
		
		internal void Init(iLocalizator localizator, PlayerStateFreshDataPack playerStateFreshDataPack, Action onMapButton, Action onUpgradesButton)
		{
            // Subscribes with the label as owner; each silver coin value delivered re-localises
            // the label with that amount.
            playerStateFreshDataPack.CurrencyOwned[CurrencyTypes.CoinsSilver].Get(PlayerCoinsLavel, (uint playerCoins) =>
			{
				localizator.Localize(PlayerCoinsLavel, EnumsLocalized.Texts.PlayerCoinsLabel, playerCoins);
			});

			localizator.Localize(MapButton, EnumsLocalized.Buttons.Map);
			localizator.Localize(UpgradesButton, EnumsLocalized.Buttons.Upgrades);

			MapButton.onClick.AddListener(() =>
			{
				onMapButton();
			});
			UpgradesButton.onClick.AddListener(() =>
			{
				onUpgradesButton();
			});
		}
	}
}
