using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;

namespace ExampleProject.DTO
{
    /// <summary>
    /// One row of a level's rewards: Counter units worth Multiplier each of a currency.
    /// </summary>
    public class GameResultElement
    {
        public GameResultElementTypes Type;
        public uint Counter;
        public uint Multiplier;
        public CurrencyTypes CurrencyType;

        public uint Total { get { return Counter * Multiplier; } }
    }
}
