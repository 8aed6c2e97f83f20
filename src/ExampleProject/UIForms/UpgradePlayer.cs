/*
 * Builds the character upgrade screen from hidden template objects: one panel per owned currency,
 * one stat panel per configured stat, and one perk button per perk of the current character. Init
 * stores the shared settings and then subscribes to the current character, and each character it
 * receives rebuilds the stat and perk lists through MakeCharacterUpgradeList. A perk click goes to
 * upgradeButtonClick, which shows the next level's price and description, enables buying only when
 * every price is covered, and remembers the perk and level the buy button then reports through
 * onBuyPerk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ExampleProject.Enums;
using ExampleProject.DTO;
using ExampleProject.Misc;
using ExampleProject.EnumsLocalized;
using ExampleProject.Data;
using ExampleProject.Interfaces;
using ExampleProject.UI;
using ExampleProject.UIForms.UpgradesForm;
using ExampleProject;

namespace ExampleProject.UIForms
{
    public class UpgradePlayer : Base
    {
        public Image Avatar;
        public Text DescriptionText;
        public Button BuyUpgrade;
        public Button Done;
        public ChageCharacterButton CharacterChangeExampleButton;
        public MoneyPanel MoneyAllCountExample;
        public StatPanel StatDescriptionExample;
        public PerkButton PerkExample;
        public MoneyPanel CoastExample;
        public Text CostCapture;

        /// <summary>
        /// Clones made from the templates. Each list is destroyed and emptied before it is rebuilt,
        /// so old panels do not pile up.
        /// </summary>
        private List<GameObject> allStats;
        private List<GameObject> perksButtons;
        private List<GameObject> perkCoast;
        private PlayerStateFreshDataPack playerStateFreshDataPack;
        private iLocalizator localizator;
        private ImagesBank imagesBank;
        private GameSettings gameSettings;
        CharacterTypes currentCharacter;
        /// <summary>
        /// The level the buy button would buy, one above the levels already bought of the selected
        /// perk; upgradeButtonClick sets it.
        /// </summary>
        int nextPerkLevel;
        Action<CharacterTypes> onChangeCharacter;
        /// <summary>
        /// The perk whose buyable price is shown. It is null until a perk is chosen and again after
        /// makePerkAboutVisibleFalse.
        /// </summary>
        PerkInfo currentPerkInfo = null;

        internal void Init
        (
            iLocalizator localizator,
            ImagesBank imagesBank,
            PlayerStateFreshDataPack playerStateFreshDataPack,
            GameSettings gameSettings,
            Action<PerkIDs> onBuyPerk,
            Action onCloseButton
        )
        {
            // Fields and lists are set before the character subscription at the end, since
            // MakeCharacterUpgradeList uses them.
            this.playerStateFreshDataPack = playerStateFreshDataPack;
            this.localizator = localizator;
            this.imagesBank = imagesBank;
            this.gameSettings = gameSettings;
            allStats = new List<GameObject>();
            perksButtons = new List<GameObject>();
            perkCoast = new List<GameObject>();
            foreach (var cur in playerStateFreshDataPack.CurrencyOwned)
            {
                // Currency panels are cloned while the template is still active, so the clones
                // stay visible after the template is hidden below. MoneyPanel.Init attaches each
                // clone under the template's Parent.
                var obj = GameObject.Instantiate(MoneyAllCountExample.gameObject);
                obj.GetComponent<MoneyPanel>().Init(gameSettings.CurrencyIcons, cur.Value, cur.Key, imagesBank);
            }
            CharacterChangeExampleButton.gameObject.SetActive(false);
            MoneyAllCountExample.gameObject.SetActive(false);
            StatDescriptionExample.gameObject.SetActive(false);
            CoastExample.gameObject.SetActive(false);
            // Each character passed to this callback rebuilds the stat and perk lists for that
            // character.
            playerStateFreshDataPack.CurrentCharacter.Get(this, delegate(CharacterTypes character)
            {
                MakeCharacterUpgradeList(character);
            });
            Done.onClick.AddListener(
                delegate()
                {
                    onCloseButton();
                }
            );
            BuyUpgrade.onClick.AddListener(
                delegate()
                {
                    // After the purchase is reported, the panel is redrawn as if nextPerkLevel
                    // levels were bought. With 1 of 3 levels bought, nextPerkLevel is 2, so the
                    // redraw offers level 3; buying that gives 3 of 3 and the max level view.
                    onBuyPerk(currentPerkInfo.PerkID);
                    upgradeButtonClick(nextPerkLevel, currentPerkInfo);
                }
            );
        }

        void MakeCharacterUpgradeList(CharacterTypes charType)
        {
            // The buy button stays off until a perk on the new list is chosen.
            BuyUpgrade.GetComponent<FillImageButton>().SetOff();
            foreach (var charSetting in gameSettings.CharactersSettings)
            {
                // The first matching setting wins; with no match the avatar keeps its previous
                // sprite.
                if (charSetting.Type == charType)
                {
                    Avatar.sprite = imagesBank[charSetting.CharacterAvatar];
                    break;
                }
            }
            //next we make statInfo
            deleteGameObjectList(allStats);
            
            // Instantiate copies the active state, so the template is switched on while cloning
            // and off again afterwards; the perk template below is handled the same way.
            StatDescriptionExample.gameObject.SetActive(true);
            for (int i = 0; i < gameSettings.PlayerStatsShownInUI.Length; i++)
            {
                var stat = gameSettings.PlayerStatsShownInUI[i];
                var statObj = GameObject.Instantiate(StatDescriptionExample.gameObject);
                statObj.GetComponent<StatPanel>().Init(stat, playerStateFreshDataPack.CurrentCharacterStats[stat.StatType], imagesBank[stat.Image]);
                allStats.Add(statObj);
            }
            StatDescriptionExample.gameObject.SetActive(false);

            PerkExample.gameObject.SetActive(true);
            deleteGameObjectList(perksButtons);
            foreach (var perk in gameSettings.Perks)
            {
                // Only perks of the shown character get a button; its click passes the bought
                // level count and the perk to upgradeButtonClick.
                if (perk.CharacterType == charType)
                {
                    var perkObj = GameObject.Instantiate(PerkExample.gameObject);
                    perkObj.GetComponent<PerkButton>().Init(playerStateFreshDataPack, perk, imagesBank, 
                        delegate(int perkLevelsBought, PerkInfo pInfo)
                        {
                            upgradeButtonClick(perkLevelsBought, pInfo);
                        });
                    perksButtons.Add(perkObj);
                }
            }
            PerkExample.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the next level of a perk. With 3 upgrade levels and 1 bought, nextPerkLevel is 2
        /// and UpgradeLevels[1] gives the price. With 3 bought, the perk is at max level, buying is
        /// switched off and the price panels are removed.
        /// </summary>
        private void upgradeButtonClick(int perkLevelsBought, PerkInfo pInfo)
        {
            if (perkLevelsBought < pInfo.UpgradeLevels.Length)
            {
                nextPerkLevel = perkLevelsBought + 1;

                var perkUpgradeLevel = (nextPerkLevel > 0 && nextPerkLevel <= pInfo.UpgradeLevels.Length) ? pInfo.UpgradeLevels[nextPerkLevel - 1] : null;
                bool canBuy = true;
                // Every currency in the price must be covered, and the first short one turns
                // buying off. money starts at 0, so a currency whose value Get does not deliver
                // counts as not owned.
                for (int i = 0; i < perkUpgradeLevel.Price.Length; i++)
                {
                    float money = 0;
                    playerStateFreshDataPack.CurrencyOwned[perkUpgradeLevel.Price[i].CurrencyType].Get(this, delegate(uint _Money)
                    {
                        money = _Money;
                    });
                    if (money < perkUpgradeLevel.Price[i].Price)
                    {
                        canBuy = false;
                        break;
                    }
                }
                if (canBuy)
                {
                    BuyUpgrade.GetComponent<FillImageButton>().SetOn();
                }
                else
                {
                    BuyUpgrade.GetComponent<FillImageButton>().SetOff();
                }
                // currentPerkInfo is set only here, so the buy button reports the perk whose price
                // is shown.
                if (perkUpgradeLevel != null)
                {
                    makePriceWindow(nextPerkLevel > 0 && nextPerkLevel <= pInfo.UpgradeLevels.Length ? pInfo.UpgradeLevels[nextPerkLevel - 1] : null);
                    localizator.Localize(this.DescriptionText, pInfo.PerkDescription);
                    currentPerkInfo = pInfo;
                }
                localizator.Localize(this.CostCapture, Texts.Cost);
            }
            else
            {
                BuyUpgrade.GetComponent<FillImageButton>().SetOff();
                localizator.Localize(this.DescriptionText, pInfo.PerkDescription);
                localizator.Localize(this.CostCapture, Texts.MaxLevel);
                deleteGameObjectList(perkCoast);
            }
        }

        private void makePriceWindow(PerkUpgradeLevel perkUpgradeLevel)
        {
            deleteGameObjectList(perkCoast);
            if (perkUpgradeLevel == null)
                return;
            CoastExample.gameObject.SetActive(true);
            foreach (var price in perkUpgradeLevel.Price)
            {
                var obj = GameObject.Instantiate(CoastExample.gameObject);
                obj.GetComponent<MoneyPanel>().Init(gameSettings.CurrencyIcons, (uint)price.Price, price.CurrencyType, imagesBank);
                perkCoast.Add(obj);
            }
            CoastExample.gameObject.SetActive(false);
        }

        public void makePerkAboutVisibleFalse()
        {
            deleteGameObjectList(perkCoast);
            DescriptionText.text = string.Empty;
            currentPerkInfo = null;
            BuyUpgrade.GetComponent<FillImageButton>().SetOff();
        }

        /// <summary>
        /// Destroy removes the objects at the end of the frame, while the list is emptied at once
        /// so it can take new clones. A null list is ignored.
        /// </summary>
        private void deleteGameObjectList(List<GameObject> objList)
        {
            if (objList != null)
            {
                if (objList.Count > 0)
                {
                    foreach (var obj in objList)
                    {
                        Destroy(obj);
                    }
                }
                objList.Clear();
            }
        }
    }
}
