/*
 * Enemy movement variants built on the shared path following: constant speed, periodic jumps, and
 * a ram cycle that speeds up near the target. Each Move runs the base step first, so currentGoal
 * is the current path point, then moves the enemy and returns the distance to goal as the larger
 * of the x and z gaps. Tune randomises speeds or timings by up to a third either way.
 */
using ExampleProject.DTO;
using UnityEngine;

namespace ExampleProject.MoveLibrary
{
    public class MoveConstantly : EnemyMoveController
    {
        internal override float Move(Vector3 goal, float time)
        {
            base.Move(goal, time);
            var step = speed * time;
            // MoveForward makes the enemy walk straight ahead instead of toward the path point;
            // Tune turns it off.
            if (MoveForward)
                transform.position = Vector3.MoveTowards(transform.position, transform.position + transform.forward, step);
            else
            transform.position = Vector3.MoveTowards(transform.position, currentGoal, step);

            var diff = (transform.position - goal);
            // Uses the larger axis gap on the ground plane: a gap of (3, y, −4) returns 4.
            return Mathf.Max(Mathf.Abs(diff.x), Mathf.Abs(diff.z));
        }

        internal override void Tune(GameSettings setting)
        {
            base.Tune(setting);
            MoveForward = false;
            // Varies speed by up to a third either way: a base of 6 lands between 4 and 8.
            speed += UnityEngine.Random.Range(-1f, 1f) * speed / 3f;
        }

        public float speed;
    }

    public class MoveJump : EnemyMoveController
    {
        internal override float Move(Vector3 goal, float time)
        {
            base.Move(goal, time);
            jumpTimer += time;
            // Jumps once per jumpMaxTime, and the leftover time is kept so the period does not
            // drift. A jump covers jumpStrength, or lands exactly on the point if the point is
            // closer.
            if (jumpTimer >= jumpMaxTime)
            {
                jumpTimer -= jumpMaxTime;
                var gPos = (currentGoal - transform.position);
                if (jumpStrength * jumpStrength < gPos.sqrMagnitude)
                    transform.position += gPos.normalized * jumpStrength;
                else
                    transform.position = currentGoal;
                    
            }
            var diff = (transform.position - goal);
            return Mathf.Max(Mathf.Abs(diff.x), Mathf.Abs(diff.z));
        }

        internal override void Tune(GameSettings setting)
        {
            base.Tune(setting);
            // The jump period and the jump strength are each varied by up to a third.
            jumpMaxTime += UnityEngine.Random.Range(-1f, 1f) * jumpMaxTime / 3f;
            jumpStrength += UnityEngine.Random.Range(-1f, 1f) * jumpStrength / 3f;
        }

        public float jumpMaxTime, jumpTimer, jumpStrength;

        void Awake()
        {
            jumpTimer = 0;
        }
    }

    //ram -> restore -> ready
    public class MoveRam : EnemyMoveController
    {
        EnemyState CurrentState;

        internal override float Move(Vector3 goal, float time)
        {
            base.Move(goal, time);
            var step = speed * time;
            if (MoveForward)
                transform.position = Vector3.MoveTowards(transform.position, transform.position + transform.forward, step);
            else
                transform.position = Vector3.MoveTowards(transform.position, currentGoal, step);

            var diff = (transform.position - goal);
            var targetDistance =  Mathf.Max(Mathf.Abs(diff.x), Mathf.Abs(diff.z));

            // Coming within ram range while ready starts the ram. Ram and restore each end when
            // their timer runs out, which moves the enemy to the next state.
            if (CurrentState == EnemyState.ready && targetDistance < RamDistanse)
                RamStatusChanged(true);
            if (CurrentState == EnemyState.restore || CurrentState == EnemyState.ram)
            {
                timeLeft -= time;
                if (timeLeft <= 0)
                    RamStatusChanged(true);
            }

            return targetDistance;
        }

        /// <summary>
        /// When next is set, advances ready to ram to restore to ready. It then loads that state's
        /// rotate speed and speed, and for ram and restore also its duration.
        /// </summary>
        void RamStatusChanged(bool next = false)
        {
            if (next)
            {
                switch (CurrentState)
                {
                    case EnemyState.ram: CurrentState = EnemyState.restore; break;
                    case EnemyState.restore: CurrentState = EnemyState.ready; break;
                    case EnemyState.ready: CurrentState = EnemyState.ram; break;
                }
            }
            switch (CurrentState)
            {
                case EnemyState.ram:
                    EnemyRotateSpeedMax = RamRotateSpeed;
                    speed = RamSpeed;
                    timeLeft = RamTime;
                    break;
                case EnemyState.restore:
                    EnemyRotateSpeedMax = RestoreRotateSpeed;
                    speed = RestoreSpeed;
                    timeLeft = RestoreTime;
                    break;
                case EnemyState.ready:
                    EnemyRotateSpeedMax = DefaultRotateSpeed;
                    speed = DefaultSpeed;
                    break;
            }

        }


        internal override void Tune(GameSettings setting)
        {
            // Default, ram and restore speeds are each randomised once here; rotate speeds and
            // durations are not.
            base.Tune(setting);
            MoveForward = false;
            DefaultSpeed += UnityEngine.Random.Range(-1f, 1f) * DefaultSpeed / 3f;
            RamSpeed += UnityEngine.Random.Range(-1f, 1f) * RamSpeed / 3f;
            RestoreSpeed += UnityEngine.Random.Range(-1f, 1f) * RestoreSpeed / 3f;
            timeLeft = 0;
            CurrentState = EnemyState.ready;
            // Applies the ready state's speeds without advancing the state.
            RamStatusChanged(false);
        }

        public float speed, DefaultSpeed,DefaultRotateSpeed, RamSpeed, RamRotateSpeed, RestoreSpeed, RestoreRotateSpeed, RamDistanse, RamTime, RestoreTime;
        float timeLeft;
        enum EnemyState { ready, ram, restore }
    }
}
