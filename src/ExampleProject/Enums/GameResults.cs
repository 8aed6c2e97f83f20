/*
 * Byte-backed game outcomes; a default zero matches neither member.
 */
namespace ExampleProject.Enums
{
    internal enum GameResults : byte
    {
        GameOver = 150,
        LevelCompleted = 200
    }
}
