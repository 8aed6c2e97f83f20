// Stand-in for Unity's physics: colliders with layers and the queries that src makes.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
}
