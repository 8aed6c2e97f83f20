using ExampleProject.EnumsLocalized;
using UnityEngine.UI;

namespace ExampleProject.Interfaces
{
    /// <summary>
    /// nominal interface. In case of injection - to change inject object only without affecting game logic and ui scripts - they use interface as type
    /// </summary>
    internal interface iLocalizator
    {
        /// <summary>
        /// The overload is chosen at compile time by the key enum's type, so an int key needs an
        /// explicit cast to the intended enum.
        /// </summary>
        void Localize(Button button, Buttons localizationKey, params object[] arguments);

        void Localize(Toggle toggle, Buttons localizationKey, params object[] arguments);

        void Localize(Button button, PopupButtons localizationKey, params object[] arguments);

        void Localize(Button button, CharacterTypes localizationKey, params object[] arguments);

        /// <summary>
        /// Text overloads cover the text-side enums. Button takes Buttons, PopupButtons and
        /// CharacterTypes, and Toggle only Buttons.
        /// </summary>
        void Localize(Text text, Texts localizationKey, params object[] arguments);

        void Localize(Text text, WeaponDescriptions localizationKey, params object[] arguments);

        void Localize(Text text, WeaponNames localizationKey, params object[] arguments);

        void Localize(Text text, CharacterStatNames localizationKey, params object[] arguments);

        void Localize(Text text, PerkDescriptions localizationKey, params object[] arguments);

        void Localize(Text text, GameResultElementTypes localizationKey, params object[] arguments);
    }
}
