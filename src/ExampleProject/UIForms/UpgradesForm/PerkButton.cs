/*
 * Displays one perk with its image, up to three bought-level markers, and a button that reports
 * the bought level count and the perk. Update fades in a perk's border as its scale grows. Static
 * fields shared by all buttons record which perk was last chosen and the scale at that moment.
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
    public class PerkButton: MonoBehaviour
    {
        static float maxScale = 1.1f;
        /// <summary>
        /// This is shared by every PerkButton, so only one perk counts as chosen at a time.
        /// </summary>
        static PerkInfo ChosenPerk;
        public Image PerkImage;
        public Image ActivePerkBorder;
        public Transform[] UpdatedLevels;
        public Button Button;
        public Transform Parent;
        PerkInfo perkInfo;


        internal void Init(PlayerStateFreshDataPack dataPack, PerkInfo _perkInfo, ImagesBank imageBank, Action<int, PerkInfo> callBack)
        {
            perkInfo = _perkInfo;
            transform.SetParent(Parent);
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;

            if (PerkImage != null)
            {
                PerkImage.sprite = imageBank[perkInfo.PerkImageID];
            }
            foreach (var pBought in dataPack.PerksBought)
            {
                if (pBought.Key == perkInfo.PerkID)
                {
                    pBought.Value.Get(this, delegate(byte perkLevelsBought)
                    {
                        // Markers below the bought count are shown: with 2 bought, markers 0 and 1
                        // show and marker 2 is hidden.
                        for (int i = 0; i < 3; i++)
                        {
                            if (UpdatedLevels[i] != null)
                            {
                                UpdatedLevels[i].gameObject.SetActive(i < perkLevelsBought);
                            }
                        }
                        if (Button != null)
                        {
                            // The listener of the previous count is replaced, so one click
                            // reports the current count once.
                            Button.onClick.RemoveAllListeners();
                            Button.onClick.AddListener(
                                delegate()
                                {
                                    callBack(perkLevelsBought, perkInfo);
                                }
                            );
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Border alpha is (scale.x - 1) / (maxScale - 1), so a scale of 1.05 with maxScale 1.1
        /// gives 0.5, and the scale of 1 set by Init gives 0. Above 0.95, this perk becomes the
        /// chosen one and its border stops updating.
        /// </summary>
        void Update()
        {
            if (perkInfo != ChosenPerk)
            {
                ActivePerkBorder.color = new Color(ActivePerkBorder.color.r, ActivePerkBorder.color.g, ActivePerkBorder.color.b, (transform.localScale.x - 1) / (maxScale - 1));
                if (ActivePerkBorder.color.a > 0.95)
                {
                    maxScale = transform.localScale.x;
                    ChosenPerk = perkInfo;
                }
            }
        }
    }
}
