/*
 * Byte perk identifiers grouped by character class in blocks twenty apart: 1 to 5, 21 to 25 and 41
 * to 45.
 */
namespace ExampleProject.Enums
{
    /// <summary>
    /// PerkDescriptions takes its values from these members, so renumbering one here also moves
    /// that localization key.
    /// </summary>
    public enum PerkIDs : byte
    {
        //Warrior
        FastBullets = 1,
        FastReloadWarrior = 2,
        BulletStormWarrior = 3,
        HightVoltage = 4,
        SharpShooterWarrior = 5,

        //Scout
        Sprinter = 21,
        Regeneration = 22,
        FastReloadScout = 23,
        PoisonBullets = 24,
        SharpShooterScout = 25,

        //Tank
        BulletStormTank = 41,
        AmmoManiac = 42,               //Immortal
        StrongBody = 43,               //Rage
        FireBullets = 44,
        BombCarusel = 45,
    }
}
