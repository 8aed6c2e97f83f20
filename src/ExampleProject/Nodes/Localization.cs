/*
 * Keeps Unity UI Text labels showing localized strings that are keyed by enum values. Callers
 * register a label with a key and optional format arguments, and the label is remembered so it can
 * be filled again whenever the language changes. Loading a language asks the assigned
 * onLocalizationDataNeeded delegate for the raw text. That text is split as a two-column CSV and
 * regrouped into one dictionary per enum type in LocalizedEnums. Every registered label is then
 * rewritten. Text only changes once the node is initialized and a language has loaded.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using EasyStartPack;
using EasyStartPack.NodeSystem;
using EasyStartPack.HelperClasses;
using ExampleProject.EnumsLocalized;
using ExampleProject.Interfaces;

namespace ExampleProject.Nodes
{
    public class Localization : NodeBase, iLocalizator
    {
        /// <summary>
        /// Only these enum types are read from the language data; a registered key whose enum type
        /// is absent here makes its label show "ERROR".
        /// </summary>
        private Type[] LocalizedEnums = new Type[9]
        {
            typeof(Buttons),
            typeof(CharacterTypes),
            typeof(PopupButtons),
            typeof(Texts),
            typeof(WeaponDescriptions),
            typeof(WeaponNames),
            typeof(CharacterStatNames),
            typeof(PerkDescriptions),
            typeof(GameResultElementTypes)
        };
        /// <summary>
        /// One entry per distinct Text label; the array grows by one per new label and is never
        /// shrunk, so every label is refilled on each language change.
        /// </summary>
        private LocalizeSubscriber[] localizeTargets = new LocalizeSubscriber[0];
        /// <summary>
        /// Stays null until the first language loads successfully, so labels registered earlier
        /// keep their text until then; a later failed load leaves the previous language in place.
        /// </summary>
        private Dictionary<Type, Dictionary<Enum, string>> activeLocalization = null;
        /// <summary>
        /// Receives a language and a callback for that language's raw CSV text; passing null or an
        /// empty string to the callback counts as data not found.
        /// </summary>
        internal Action<SystemLanguage, Action<string>> onLocalizationDataNeeded = null;

        void iLocalizator.Localize(Text text, Texts localizationKey, params object[] arguments)
        {
            AddToLocalizationList(text, localizationKey, arguments);
        }

        void iLocalizator.Localize(Button button, Buttons localizationKey, params object[] arguments)
        {
            // Passing true includes inactive children, so every Text under the button is
            // registered with the same key and arguments.
            Text[] labels = button.GetComponentsInChildren<Text>(true);
            for(int i = 0; i < labels.Length; i++)
                AddToLocalizationList(labels[i], localizationKey, arguments);
        }

        void iLocalizator.Localize(Toggle toggle, Buttons localizationKey, params object[] arguments)
        {
            Text[] labels = toggle.GetComponentsInChildren<Text>(true);
            for(int i = 0; i < labels.Length; i++)
                AddToLocalizationList(labels[i], localizationKey, arguments);
        }

        void iLocalizator.Localize(Button button, PopupButtons localizationKey, params object[] arguments)
        {
            Text[] labels = button.GetComponentsInChildren<Text>(true);
            for(int i = 0; i < labels.Length; i++)
                AddToLocalizationList(labels[i], localizationKey, arguments);
        }

        void iLocalizator.Localize(Button button, CharacterTypes localizationKey, params object[] arguments)
        {
            Text[] labels = button.GetComponentsInChildren<Text>(true);
            for(int i = 0; i < labels.Length; i++)
                AddToLocalizationList(labels[i], localizationKey, arguments);
        }

        void iLocalizator.Localize(Text text, WeaponDescriptions localizationKey, params object[] arguments)
        {
            AddToLocalizationList(text, localizationKey, arguments);
        }

        void iLocalizator.Localize(Text text, WeaponNames localizationKey, params object[] arguments)
        {
            AddToLocalizationList(text, localizationKey, arguments);
        }

        void iLocalizator.Localize(Text text, CharacterStatNames localizationKey, params object[] arguments)
        {
            AddToLocalizationList(text, localizationKey, arguments);
        }

        void iLocalizator.Localize(Text text, PerkDescriptions localizationKey, params object[] arguments)
        {
            AddToLocalizationList(text, localizationKey, arguments);
        }
        
        void iLocalizator.Localize(Text text, GameResultElementTypes localizationKey, params object[] arguments)
        {
            AddToLocalizationList(text, localizationKey, arguments);
        }

        protected override bool[] EverythingIsReadyForInit()
        {
            // The single readiness flag is the presence of the language-data loader, which
            // SetLanguage_int calls without a null check.
            return new bool[1]
            {
                onLocalizationDataNeeded != null
            };
        }

        protected override void Initialize()
        {
            // Tries the device language first and falls back to English only when that fails; if
            // English also fails, only an error is logged and labels keep their text.
            SetLanguage_int(Application.systemLanguage, delegate(bool systemLanguageSuccess)
            {
                if(!systemLanguageSuccess)
                    SetLanguage_int(SystemLanguage.English, delegate(bool defaultLanguageSuccess)
                    {
                        if(!defaultLanguageSuccess)
                            Debug.LogError(string.Format("setting language '{0}' failed", SystemLanguage.English));
                    });
            });
        }

        internal void SetLanguage(SystemLanguage language, Action<bool> onDone)
        {
            // The load is handed to ExecuteAfterInitialization here, whereas Initialize calls
            // SetLanguage_int directly.
            ExecuteAfterInitialization(delegate()
            {
                SetLanguage_int(language, onDone);
            });
        }

        private void SetLanguage_int(SystemLanguage language, Action<bool> onDone)
        {
            // Chains loader, CSV split and enum parse through callbacks; onDone(true) is reached
            // only after the new dictionary is stored and every label has been refilled.
            onLocalizationDataNeeded(language, delegate(string languageData)
            {
                if(!string.IsNullOrEmpty(languageData))
                {
                    ReadLocalizationCSV(languageData, delegate(Dictionary<string, string> splittedData)
                    {
                        if(splittedData != null)
                        {
                            ParseSplittedLanguageFile(splittedData, delegate(Dictionary<Type, Dictionary<Enum, string>> localizationDictionary)
                            {
                                activeLocalization = localizationDictionary;
                                ApplyLocalization();
                                onDone(true);
                            });
                        }
                        else
                            onDone(false);
                    });
                }
                else
                {
                    Debug.LogError("Laguage data for '" + language + "' not found");
                    onDone(false);
                }
            });
        }

        private void ReadLocalizationCSV(string languageData, Action<Dictionary<string, string>> onDone)
        {
            uint lineCount;
            uint columnCount;
            // Each row must be key,value: any column count other than two, or zero rows, rejects
            // the whole file. For duplicate keys the first row wins and later ones are only warned
            // about.
            string[,] csv = CSV.ParseCSVContents(languageData, false, out lineCount, out columnCount);
            if(lineCount > 0 && columnCount == 2)
            {
                Dictionary<string, string> splittedData = new Dictionary<string, string>();
                for(int i = 0; i < lineCount; i++)
                {
                    if(!splittedData.ContainsKey(csv[i, 0]))
                        splittedData.Add(csv[i, 0], csv[i, 1]);
                    else
                        Debug.LogWarning("Laguage data contains key '" + csv[i, 0] + "' more than once");
                }
                onDone(splittedData);
            }
            else
            {
                Debug.LogError("Laguage data has incorrect format (should be csv file with key-value pairs)");
                onDone(null);
            }
        }

        private void ParseSplittedLanguageFile(Dictionary<string, string> splittedLanguageFile, Action<Dictionary<Type, Dictionary<Enum, string>>> onDone)
        {
            // Unknown keys in the file are ignored, and a missing key only logs a warning, leaving
            // that value absent so its label later shows "ERROR".
            Dictionary<Type, Dictionary<Enum, string>> localizationDictionary = new Dictionary<Type, Dictionary<Enum, string>>();
            foreach(Type anEnum in LocalizedEnums)
            {
                localizationDictionary.Add(anEnum, new Dictionary<Enum, string>());
                foreach(Enum value in Enum.GetValues(anEnum))
                {
                    // Type.ToString gives the full type name with its namespace, so the value X of
                    // enum Texts needs a row keyed "<namespace>.Texts.X".
                    string key = anEnum.ToString() + "." + value.ToString();
                    if(splittedLanguageFile.ContainsKey(key))
                        localizationDictionary[anEnum][value] = splittedLanguageFile[key];
                    else
                        Debug.LogWarning("Laguage data doesn't contain key '" + key + "', which is required");
                }
            }

            onDone(localizationDictionary);
        }

        private struct LocalizeSubscriber
        {
            internal Text Label;
            internal Enum Value;
            internal object[] Arguments;
        }

        /// <summary>
        /// A label already in the list gets its key and arguments replaced rather than a second
        /// entry, so each label follows only its latest call; the new text is applied at once,
        /// which does nothing before a language has loaded.
        /// </summary>
        private void AddToLocalizationList(Text label, Enum localizationKey, object[] arguments)
        {
            bool newValue = false;
            for(int i = 0; i < localizeTargets.Length; i++)
                if(localizeTargets[i].Label == label)
                {
                    // The struct is copied out, changed and stored back, because changing fields
                    // through the array element would need a reference to it.
                    LocalizeSubscriber tmpSub = localizeTargets[i];
                    tmpSub.Value = localizationKey;
                    tmpSub.Arguments = arguments;
                    localizeTargets[i] = tmpSub;
                    newValue = true;
                    ApplyLocalization(localizeTargets[i]);
                    break;
                }

            if(!newValue)
            {
                // Array.Resize copies into a new array one slot larger, then the new subscriber
                // fills the last slot.
                Array.Resize(ref localizeTargets, localizeTargets.Length + 1);
                localizeTargets[localizeTargets.Length - 1] = new LocalizeSubscriber
                { 
                    Label = label,
                    Value = localizationKey,
                    Arguments = arguments
                };
                ApplyLocalization(localizeTargets[localizeTargets.Length - 1]);
            }
        }

        private void ApplyLocalization()
        {
            if(IsInitialized && activeLocalization != null)
                for(int i = 0; i < localizeTargets.Length; i++)
                    ApplyLocalization(localizeTargets[i]);
        }

        private void ApplyLocalization(LocalizeSubscriber target)
        {
            // Unity's overloaded null check also treats destroyed labels as null, so their entries
            // stay in the list but are skipped.
            if(IsInitialized && activeLocalization != null && target.Label != null)
            {
                Type EnumType = target.Value.GetType();
                if(activeLocalization.ContainsKey(EnumType))
                {
                    if(activeLocalization[EnumType].ContainsKey(target.Value))
                        target.Label.text = string.Format(activeLocalization[EnumType][target.Value], target.Arguments).Replace("\\n", Environment.NewLine);
                    else
                    {
                        Debug.LogWarning("No localization key " + target.Value.ToString() + " found in dictionary");
                        target.Label.text = "ERROR";
                    }
                }
                else
                {
                    Debug.LogError("This Enum type is not localized: " + EnumType.ToString());
                    target.Label.text = "ERROR";
                }
            }
        }
    }
}
