/*
 * Bomb kinds share byte values with the BonusTypes bombs, so casts between them keep meaning; for
 * example, Wave is 210 in both.
 */
namespace ExampleProject.Enums
{
    public enum BombTypes : byte
    {
        ParticlesCircle = BonusTypes.BombParticlesCircle,
        ParticlesSpiral = BonusTypes.BombParticlesSpiral,
        ParticlesRandom = BonusTypes.BombParticlesRandom,
        ParticlesRay = BonusTypes.BombParticlesRay,
        Wave = BonusTypes.BombWave
    }
}
