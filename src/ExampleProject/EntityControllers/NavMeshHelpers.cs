using UnityEngine;

namespace ExampleProject.EntityControllers
{
    internal static class NavMeshHelpers
    {
        internal static Vector3 GetClosestNavMeshPoint(Vector3 wantedPosition)
        {
            float sampleDistance = 1.0f;
            for (int index = 0; index < 10; index++)
            {
                UnityEngine.NavMeshHit hit;
                if (UnityEngine.NavMesh.SamplePosition(wantedPosition, out hit, sampleDistance, UnityEngine.NavMesh.AllAreas))
                {
                    return hit.position;
                }
                sampleDistance *= 2.0f;
            }
#if !ENABLE_GAMESERVER
            Debug.LogError(string.Format("NavMesh not found in {0} meters radius from center {1}", sampleDistance, wantedPosition));
#endif
            return wantedPosition;
        }
    }
}
