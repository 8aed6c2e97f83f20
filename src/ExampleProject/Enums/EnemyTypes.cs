namespace ExampleProject.Enums
{
    /// <summary>
    /// These enums are just for example.
    /// Change them as needed or use your own enums in your project.
    /// </summary>
    public enum EnemyTypes : byte
    {
        /// <summary>
        /// Each group starts at a multiple of five and holds three members. For example, Enemy2_3
        /// is 12. The byte backing caps values at 255.
        /// </summary>
        Enemy1_1 = 5,   Enemy1_2,   Enemy1_3,
        Enemy2_1 = 10, Enemy2_2, Enemy2_3,
        Enemy3_1 = 15, Enemy3_2, Enemy3_3,
        Enemy4_1 = 20, Enemy4_2, Enemy4_3,
        Enemy5_1 = 25, Enemy5_2, Enemy5_3,
        Enemy6_1 = 30, Enemy6_2, Enemy6_3,
        Enemy7_1 = 35, Enemy7_2, Enemy7_3,
        Enemy8_1 = 40, Enemy8_2, Enemy8_3,
        Enemy9_1 = 45, Enemy9_2, Enemy9_3,
        Enemy10_1 = 50, Enemy10_2, Enemy10_3,
        Enemy11_1 = 55, Enemy11_2, Enemy11_3
    }
}
