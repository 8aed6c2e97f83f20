/*
 * Fills one result row. The name is localised, the counter, multiplier and total are shown as
 * text, and the icon comes from the images bank using the Image key of the CurrencyIcons entry
 * whose type matches the row's currency.
 */
using ExampleProject.DTO;
using ExampleProject.Interfaces;
using ExampleProject.Misc;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ExampleProject.UIForms.InGameElement
{
	public class ResulElementPanel : MonoBehaviour
	{
		public Image icon;
		public Text elementName;
		public Text count;
		public Text multiplier;
		public Text total;
		
		internal void Init(GameResultElement gameResult, iLocalizator localizator, ImagesBank imageBank, GameSettings gameSettings)
		{
			localizator.Localize(elementName, gameResult.Type);
			icon.sprite = imageBank[Array.Find(gameSettings.CurrencyIcons, x => x.Type == gameResult.CurrencyType).Image];

			count.text = gameResult.Counter.ToString();
			multiplier.text = gameResult.Multiplier.ToString();
			total.text = gameResult.Total.ToString();
		}
	}
}
