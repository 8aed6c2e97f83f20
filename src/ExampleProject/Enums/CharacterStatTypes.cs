/*
 * Character stats split into absolute values and multipliers, each group numbered upward from its
 * own flag bit.
 */
namespace ExampleProject.Enums
{
    public enum CharacterStatTypes
    {
        /// <summary>
        /// 0x40 is 64, so value stats run from 65 to 72; their offsets stay below 0x40, so they
        /// never reach the flag bits.
        /// </summary>
        Flag_IsValue = 0x40,
        Value_HealthPoints = Flag_IsValue + 1,
        Value_MoveSpeed = Flag_IsValue + 2,
        Value_HealthRegenerationPerSecond = Flag_IsValue + 3,
        Value_ProbabilityOfVoltage = Flag_IsValue + 4,
        Value_DoubleHangGunType = Flag_IsValue + 5,
        Value_PoisonInBulletPerSecond = Flag_IsValue + 6,
        Value_FirePower = Flag_IsValue + 7,
        Value_BombCaruselCoolDownTime = Flag_IsValue + 8,

        /// <summary>
        /// Multipliers run from 129 to 136; for example, Multiplier_FireRate is 0x82, with bit 0x80
        /// set and bit 0x40 clear.
        /// </summary>
        Flag_IsMultiplier = 0x80,
        Multiplier_BulletsSpeed = Flag_IsMultiplier + 1,
        Multiplier_FireRate = Flag_IsMultiplier + 2,
        Multiplier_ReloadTime = Flag_IsMultiplier + 3,
        Multiplier_FireAccuracy = Flag_IsMultiplier + 4,
        Multiplier_MagazineSize = Flag_IsMultiplier + 5,
        Multiplier_HealthPoints = Flag_IsMultiplier + 6,
        Multiplier_MoveSpeed = Flag_IsMultiplier + 7,
        Multiplier_HealthRegenerationPerSecond = Flag_IsMultiplier + 8
    }
}
