using System;
using ExampleProject.Enums;

namespace ExampleProject.DTO
{
    /// <summary>
    /// The icon shown for a currency.
    /// </summary>
    [Serializable]
    public class CurrencyICO
    {
        public CurrencyTypes Type;
        public ImageIDs Image;
    }
}
