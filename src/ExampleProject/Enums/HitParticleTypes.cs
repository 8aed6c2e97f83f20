/*
 * Byte kinds of hit particle effect, spaced ten apart from 10 to 60.
 */
namespace ExampleProject.Enums
{
    public enum HitParticleTypes : byte
    {
        RedBlood = 10,
        GreenBlood = 20,
        Oil = 30,
        MetalParticles = 40,
        Concrete = 50,
        PlayerSharedPrefab = 60
    }
}
