/*
 * Holds per-type damage resistances as percentages, and CalculateFinalDamage turns an incoming
 * DamageProfile into final damage points.
 */
using System;
using ExampleProject.Enums;
using UnityEngine;
using UnityEngine.Serialization;

namespace ExampleProject.DTO
{
    [Serializable]
    public class ResistanceProfile
    {
        /// <summary>
        /// FormerlySerializedAs lets Unity load values saved under the older field names into these
        /// fields.
        /// </summary>
        [FormerlySerializedAs("ImmuneToBasicDamage")]
        public float BasicDamageResistance;
        [FormerlySerializedAs("ImmuneToPhysicsDamage")]
        public float PhysicsDamageResistance;
        [FormerlySerializedAs("ImmuneToFireDamage")]
        public float FireDamageResistance;
        [FormerlySerializedAs("ImmuneToColdDamage")] 
        public float ColdDamageResistance;
        [FormerlySerializedAs("ImmuneToPoisonDamage")]
        public float PoisonDamageResistance;
        [FormerlySerializedAs("ImmuneToLightningDamage")]
        public float LightningDamageResistance;

        /// <summary>
        /// Each damage type is scaled by (100 - resistance) / 100, the results are summed, scaled
        /// by the multiplier and floored. Example: basic 40 at 25 gives 30, fire 10 at 50 gives
        /// 5, total 35; with a multiplier of 2, 70.
        /// </summary>
        internal int CalculateFinalDamage(DamageProfile damage, float damageMultiplier)
        {
            float result = 0;
            // A resistance of 100 cancels that damage type, and one above 100 subtracts from the
            // total.
            result += (100 - BasicDamageResistance)* damage.BasicAttack;
			result += (100 - PhysicsDamageResistance) * damage.PhysicsAttack;
            result += (100 - ColdDamageResistance) * damage.ColdAttack;
            result +=  (100 - FireDamageResistance) * damage.FireAttack;
            result += (100 - PoisonDamageResistance) * damage.PoisonAttack;
            result += (100 - LightningDamageResistance) * damage.LightningAttack;
            
            // The sum is in percent units, so multiplying by 0.01 scales it back. Flooring turns
            // 35.9 into 35, and a negative sum also floors downward, so -2.5 becomes -3.
            return Mathf.FloorToInt(result * 0.01f * damageMultiplier);
        }
    }
}
