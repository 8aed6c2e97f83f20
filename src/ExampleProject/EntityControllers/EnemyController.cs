/*
 * Holds an enemy's combat stats and network number, and supplies waypoints toward currentGoal
 * through GetPath. Start must run first, since it creates the caches GetPath uses. GetPath answers
 * with the goal alone within 3 units, repeats the cached NavMesh corners for one second after each
 * check, and otherwise recalculates only when the goal has moved relative to the cached path's
 * end. The callback's flag is false exactly when the cached corners are returned.
 */
#region using directives

using System;
using UnityEngine;
using ExampleProject.DTO;
using ExampleProject.Enums;

#endregion

namespace ExampleProject.EntityControllers
{
    public class EnemyController : UnityEngine.MonoBehaviour
    {
        private const float timeBetweenChecks = 1f;
        private const float minPathLength = 3f;

        public Int32 HealthPoints;

        [UnityEngine.Serialization.FormerlySerializedAs("CharacterViews")]
        public ResistanceProfile ResistanceProfile;

        [UnityEngine.Serialization.FormerlySerializedAs("CharacterViews")]
        public DamageProfile DamageProfile;

        public EnemyTypes EnemyType;

        public bool IsBoss;

        public HitParticleTypes EnemyHitType;

        public float ComplexityPoints;
        internal uint number;

        /// <summary>
        /// Only its being non-null matters: it marks that a path was calculated without an invalid
        /// status.
        /// </summary>
        private Vector3? lastKnownTargetPosition;
        private NavMeshPath pathCache;
        private Vector3[] onePointWayCache;
        private float nextCheckTime;
        /// <summary>
        /// Start points it at the enemy itself; SetOwner replaces it with the owner's transform.
        /// </summary>
        internal Transform currentGoal;

        private void Start()
        {
            pathCache = new NavMeshPath();
            onePointWayCache = new Vector3[1];
            currentGoal = transform;
        }
        
        internal void GetPath(Action<bool, Vector3[]> result)
        {
            Vector3 goal;
            if (currentGoal != null)
            {
                goal = currentGoal.position;
            }
            else
            {
                goal = transform.position;
            }

            Vector3 position = transform.position;
            float distanceSquared = (position - goal).sqrMagnitude;
            if (distanceSquared < minPathLength * minPathLength)
            {
                // simple path
                onePointWayCache[0] = goal;
                result(true, onePointWayCache);
                return;
            }

            // Within a second of the last check, the cached corners are reused even if the goal
            // moved.
            if (lastKnownTargetPosition != null && nextCheckTime > Time.time)
            {
                // nothing changes
                result(false, pathCache.corners);
                return;
            }

            bool recalculate =
                lastKnownTargetPosition == null ||
                pathCache == null ||
                pathCache.corners == null || pathCache.corners.Length == 0;

            if (!recalculate)
            {
                // Recalculates when the goal is farther from the old path end than from the enemy,
                // or farther from that end than the enemy is.
                float oldDistanceSquared = (goal - pathCache.corners[pathCache.corners.Length - 1]).sqrMagnitude;
                recalculate = oldDistanceSquared > distanceSquared;
                if (!recalculate)
                {
                    float myDistanceSquared = (position - pathCache.corners[pathCache.corners.Length - 1]).sqrMagnitude;
                    recalculate = oldDistanceSquared > myDistanceSquared;
                }
            }

            if (recalculate)
            {
                // The path starts at the NavMesh point nearest the enemy; a failed calculation is
                // only logged, and the status check below decides what to return.
                if (!NavMesh.CalculatePath(NavMeshHelpers.GetClosestNavMeshPoint(position), goal, NavMesh.AllAreas, pathCache))
                {
                    Debug.LogError(string.Format("Path calculation for object {0} from {1} to {2} not finished, please check that unit and target positions are correct", this.name, position, goal));
                }
                // An invalid path returns the goal alone without advancing nextCheckTime, so the
                // next call tries again.
                if (pathCache.status == NavMeshPathStatus.PathInvalid)
                {
                    Debug.LogError(string.Format("Path calculation for object {0} from {1} to {2} finished with error, please check that unit and target positions are correct", this.name, position, goal));
                    // invalid path
                    onePointWayCache[0] = goal;
                    result(true, onePointWayCache);
                    return;
                }
                lastKnownTargetPosition = goal;
            }
            nextCheckTime = Time.time + timeBetweenChecks;
            result(recalculate, pathCache.corners);
        }
    }
}
