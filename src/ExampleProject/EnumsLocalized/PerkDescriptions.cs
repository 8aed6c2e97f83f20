using ExampleProject.Enums;

namespace ExampleProject.EnumsLocalized
{
    /// <summary>
    /// Supporting class to make localization easier. Using this enum as ES3LocalizIds for buttons. Subclass of LocalizationIds class. Same values as PerkIDs.
    /// </summary>
    public enum PerkDescriptions
    {
        /// <summary>
        /// Values are taken from PerkIDs, so changing a perk id moves its localization key too.
        /// FastBullets stays 1.
        /// </summary>
        FastBullets = PerkIDs.FastBullets,

        FastReloadWarrior = PerkIDs.FastReloadWarrior,
        BulletStormWarrior = PerkIDs.BulletStormWarrior,
        HightVoltage = PerkIDs.HightVoltage,
        SharpShooterWarrior = PerkIDs.SharpShooterWarrior,

        Sprinter = PerkIDs.Sprinter,
        Regeneration = PerkIDs.Regeneration,
        /// <summary>
        /// FastReloadScout is 23, while the ImageIDs slot at 123 is named DoubleHangGun.
        /// </summary>
        FastReloadScout = PerkIDs.FastReloadScout,
        PoisonBullets = PerkIDs.PoisonBullets,
        SharpShooterScout = PerkIDs.SharpShooterScout,

        BulletStormTank = PerkIDs.BulletStormTank,
        AmmoManiac = PerkIDs.AmmoManiac,
        StrongBody = PerkIDs.StrongBody,
        FireBullets = PerkIDs.FireBullets,
        BombCarusel = PerkIDs.BombCarusel
    }
}
