using System;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;

namespace ExampleProject.DTO
{
    /// <summary>
    /// What one result row pays: CurrencyValuePerOne of Currency per counted unit.
    /// </summary>
    [Serializable]
    public class ResultElementDescription
    {
        public GameResultElementTypes Type;
        public CurrencyTypes Currency;
        public int CurrencyValuePerOne;
    }
}
