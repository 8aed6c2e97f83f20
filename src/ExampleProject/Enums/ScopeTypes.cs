/*
 * Three scope kinds with implicit values 0, 1 and 2.
 */
namespace ExampleProject.Enums
{
    public enum ScopeTypes
    {
        GameLevelSession,
        WithoutDying,
        WithoutLosingHealth
    }
}
