/*
 * Names the tasks an enemy can hold, with implicit values 0, 1 and 2.
 */
namespace ExampleProject.Enums
{
    public enum EnemyTasks
    {
        Moving,
        Attack,
        Thinking
    }
}
