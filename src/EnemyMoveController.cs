/*
 * Base for enemy movement. Each Move call refreshes the path through the enemy's controller,
 * advances along its points and turns the enemy toward the current point. Tune must run before
 * Move, because it fetches the controller and the waypoint threshold.
 */
using UnityEngine;
using ExampleProject.EntityControllers;
using ExampleProject.DTO;

public abstract class EnemyMoveController : MonoBehaviour {
	
	internal EnemyController enemyController;

	public float EnemyRotateSpeedMax;
	public bool MoveForward;


	internal virtual float Move(Vector3 goal, float time){ 
        enemyController.GetPath(PathChanged);

        var currentPointDistance = (movePath[nextPointIndex] - transform.position).sqrMagnitude;
		// Advances only when the enemy is within the squared threshold and is not already on the
		// last point; for example, a threshold of 0.25 means within 0.5 units.
		if (currentPointDistance < nextPointDistanceSquaredRemains && nextPointIndex <= movePath.Length - 2)
			nextPointIndex++;
        currentGoal = movePath[nextPointIndex];

        var rotateSpeed = time * EnemyRotateSpeedMax;
        if (rotateSpeed > 0)
            if ((currentGoal - transform.position).sqrMagnitude > 0.01f)
		        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(currentGoal - transform.position, Vector3.up), rotateSpeed);
		return 0f;
	}

    internal UnityEngine.Vector3[] movePath;
    internal int nextPointIndex;
    internal float nextPointDistanceSquaredRemains;
    internal Vector3 currentGoal;

    void PathChanged(bool changed, Vector3[] path)
    {
        if (changed)
        {
            nextPointIndex = 0;
            movePath = path;
        }
    }

	internal virtual void Tune(GameSettings setting){
        nextPointDistanceSquaredRemains = setting.nextPointDistanceSquaredRemains;

        enemyController = transform.GetComponent<EnemyController>();
    }
}
