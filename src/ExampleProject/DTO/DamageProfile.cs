using System;

namespace ExampleProject.DTO
{
    /// <summary>
    /// Damage of one hit per damage type, 0..255 each; sent as six bytes in this order.
    /// </summary>
    [Serializable]
    public class DamageProfile
    {
        public byte BasicAttack;
        public byte PhysicsAttack;
        public byte FireAttack;
        public byte ColdAttack;
        public byte PoisonAttack;
        public byte LightningAttack;
    }
}
