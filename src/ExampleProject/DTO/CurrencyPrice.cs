using System;
using ExampleProject.Enums;

namespace ExampleProject.DTO
{
    /// <summary>
    /// An amount of one currency.
    /// </summary>
    [Serializable]
    public class CurrencyPrice
    {
        public CurrencyTypes CurrencyType;
        public int Price;
    }
}
