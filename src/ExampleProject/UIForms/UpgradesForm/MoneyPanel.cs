/*
 * Shows one currency as an icon, looked up in the icon list by currency type, next to an amount
 * text. Each clone is attached under Parent with its local transform reset. UpgradePlayer uses the
 * first Init for owned currency, which follows a live value, and the second for fixed prices.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ExampleProject.Enums;
using ExampleProject.DTO;
using ExampleProject.Misc;
using ExampleProject.EnumsLocalized;
using ExampleProject.Data;
using ExampleProject.Interfaces;
using ExampleProject.UI;

namespace ExampleProject.UIForms.UpgradesForm
{
    public class MoneyPanel: MonoBehaviour
    {
        public Image Image;
        public Text Text;
        public Transform Parent;

        internal void Init(CurrencyICO[] icons, EasyStartPack.HelperClasses.Fresh<uint> freshValue, CurrencyTypes currencyType, ImagesBank imageBank)
        {
            transform.SetParent(Parent);
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            // The first icon with this currency type is used; if none matches, the sprite is left
            // as it was.
            foreach (var icon in icons)
            {
                if (icon.Type == currencyType)
                {
                    Image.sprite = imageBank[icon.Image];
                    break;
                }
            }
            // The amount is written by the callback given to Get, not directly here.
            freshValue.Get(this, delegate(uint _money)
            {
                Text.text = _money.ToString();
            });
        }

        internal void Init(CurrencyICO[] icons, uint Value, CurrencyTypes currencyType, ImagesBank imageBank)
        {
            transform.SetParent(Parent);
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
            foreach (var icon in icons)
            {
                if (icon.Type == currencyType)
                {
                    Image.sprite = imageBank[icon.Image];
                    break;
                }
            }
            
            Text.text = Value.ToString();
        }
    }
}
