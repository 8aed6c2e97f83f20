using System;
using ExampleProject.Enums;

namespace ExampleProject.DTO
{
    /// <summary>
    /// One level: its scene, the bonuses it may drop per mode, and its waves (fixed, or
    /// generated up to WavesLimit).
    /// </summary>
    [Serializable]
    public class LevelConfiguration
    {
        public string SceneName;
        public BonusTypes[] BonusesAvailableInNormalMode;
        public BonusTypes[] BonusesAvailableInSurvivalMode;
        public WaveConfiguration[] Waves;
        public int WavesLimit;
        public WavesGeneratorSettings WaveGeneratorSettings;
    }
}
