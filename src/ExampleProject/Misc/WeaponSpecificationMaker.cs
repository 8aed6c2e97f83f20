/*
 * Builds a weapon's stat description for a UI Text label. Each stat is read from the current level
 * through a selector and formatted with its change to the next level. The resulting strings are
 * handed to the localizator with the WeaponSpecification text key.
 */
using ExampleProject.DTO;
using ExampleProject.EnumsLocalized;
using ExampleProject.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace ExampleProject.Misc
{
    internal static class WeaponSpecificationMaker
    {
        /// <summary>
        /// nextLevel may be null, and then every stat is shown without a difference. The thirteen
        /// values are passed in this fixed order, so reordering them changes which stat lands in
        /// which slot.
        /// </summary>
        internal static void MakeDescription(Text textLabel, iLocalizator localizator, WeaponStats currentLevel,  WeaponStats nextLevel)
        {
            localizator.Localize(textLabel, Texts.WeaponSpecification,
                                 FormatValue(currentLevel, nextLevel, x => x.ProjectileSpeed),
                                 FormatValue(currentLevel, nextLevel, x => x.FireRange),
                                 FormatValue(currentLevel, nextLevel, x => x.Accuracy),
                                 FormatValue(currentLevel, nextLevel, x => x.Damage.BasicAttack),
                                 FormatValue(currentLevel, nextLevel, x => x.Damage.PhysicsAttack),
                                 FormatValue(currentLevel, nextLevel, x => x.Damage.FireAttack),
                                 FormatValue(currentLevel, nextLevel, x => x.Damage.ColdAttack),
                                 FormatValue(currentLevel, nextLevel, x => x.Damage.LightningAttack),
                                 FormatValue(currentLevel, nextLevel, x => x.Damage.PoisonAttack),
                                 FormatValue(currentLevel, nextLevel, x => x.CooldownTime),
                                 FormatValue(currentLevel, nextLevel, x => x.ProjectilesPerShot),
                                 FormatValue(currentLevel, nextLevel, x => x.ShotsPerMagazine),
                                 FormatValue(currentLevel, nextLevel, x => x.ReloadTime));
        }

        /// <summary>
        /// Returns the current value followed by a green color tag holding the change to the next
        /// level. For example, current 10 and next 12.5 give "10
        /// &lt;color=green&gt;+2.5&lt;/color&gt;".
        /// </summary>
        private static string FormatValue(WeaponStats currentLevel, WeaponStats nextLevel, System.Func<WeaponStats, float> valueExtractor)
        {
            string startValue = valueExtractor(currentLevel).ToString();
            string bonus = string.Empty;

            if (nextLevel != null)
            {
                float startValueFloat = valueExtractor(currentLevel);
                float endValueFloat = valueExtractor(nextLevel);

                // Nearly equal values leave an empty color tag. Only increases get an explicit
                // plus, since a negative difference already prints its minus sign: 10 to 8 gives
                // -2.
                if (Mathf.Approximately(startValueFloat, endValueFloat) == false)
                {
                    if (endValueFloat > startValueFloat)
                    {
                        bonus += "+";
                    }

                    bonus += (endValueFloat - startValueFloat).ToString();
                }
            }

            return string.Format("{0} <color=green>{1}</color>", startValue, bonus);
        }

    }
}
