namespace ExampleProject.Misc
{
    /// <summary>
    /// The engine layers that colliders are put on; a value is the layer's number.
    /// </summary>
    public enum LayerNames
    {
        Player = 8,
        Enemy = 9,
        Obstacle = 10
    }
}
