/*
 * Shows another player's character from network packets. Move queues position packets in time
 * order and Fire queues shot packets. UpdateSessionTime, called per frame with the session clock,
 * places the character by predicting from two queued positions and plays any shots that are due.
 * Reset drops both queues. The class also swaps the held weapon prefab and forwards aim and reload
 * state to the range indicator on the same object.
 */
using System;
using System.Collections.Generic;
using ExampleProject.DTO;
using ExampleProject.DTO.Packets;
using ExampleProject.Enums;
using UnityEngine;

namespace ExampleProject.EntityControllers
{
    public class PlayerController : MonoBehaviour
    {
        public Transform GunContainer,
            ProjectileSpawnPoint;


        public Transform MainGraphicRoot,
            GhostGraphicRoot;

        float sessionTime;
        GunControl playerGunController;
        FireRangeIndicatorController fireRangeIndicatorController;

        void Start()
        {
            // Starts with whatever gun is already among the children; SetCurrentWeapon later
            // replaces it.
            playerGunController = GetComponentInChildren<GunControl>();
            fireRangeIndicatorController = GetComponent<FireRangeIndicatorController>();
        }

        internal GameSettings GameSettings { private get; set; }

        internal bool AimActive { private get; set; }

        internal bool RemoteMode { get; private set; }

        internal bool GhostMode { get; private set; }

        internal Vector3 PredictedPosition { get; private set; }

        /// <summary>
        /// Gives the spawn point in this object's local space, so it can be reapplied from another
        /// position and rotation.
        /// </summary>
        internal Vector3 ProjectileSpawnPointLocalOffset
        {
            get { return transform.InverseTransformPoint(ProjectileSpawnPoint.position); }
        }


        internal void EnableRemoteMode()
        {
            RemoteMode = true;
        }
        /// <summary>
        /// Ghost mode only switches which of the two graphic roots is visible.
        /// </summary>
        internal void SetGhostMode(bool ghostEnabled)
        {
            GhostMode = ghostEnabled;
            MainGraphicRoot.gameObject.SetActive(!ghostEnabled);
            GhostGraphicRoot.gameObject.SetActive(ghostEnabled);
        }


        List<PlayerMoved> remotePacketsQueueMove = new List<PlayerMoved>();
        List<ProjectileStart> remotePacketsQueueFire = new List<ProjectileStart>();
        internal void Reset()
        {
            remotePacketsQueueMove = new List<PlayerMoved>();
            remotePacketsQueueFire = new List<ProjectileStart>();

        }
        internal void UpdateSessionTime(float sessionTime, float deltaTime)
        {
            this.sessionTime = sessionTime;

            // With no packets the character stays put, one packet is placed as is, and two or more
            // feed a linear prediction.
            if (remotePacketsQueueMove.Count == 0) { }
            else if (remotePacketsQueueMove.Count == 1)
                transform.position = new Vector3(remotePacketsQueueMove[0].NewPositionX, 0, remotePacketsQueueMove[0].NewPositionZ);
            else
            {

                int p0 = 0;
                // Before the first stamp, the first segment is used. At or after the last stamp,
                // the last segment is used. Otherwise the loop finds the segment whose end is later
                // than sessionTime.
                if (remotePacketsQueueMove[0].TimeStamp > sessionTime)
                    p0 = 0;
                else if (remotePacketsQueueMove[remotePacketsQueueMove.Count - 1].TimeStamp <= sessionTime)
                    p0 = remotePacketsQueueMove.Count - 2;
                else
                {
                    p0 = 0;
                    while (p0 < remotePacketsQueueMove.Count - 1)
                    {
                        if (remotePacketsQueueMove[p0 + 1].TimeStamp > sessionTime)
                            break;
                        p0++;
                    }
                }

                var p1 = remotePacketsQueueMove[p0];
                var p2 = remotePacketsQueueMove[p0 + 1];

                // Move keeps stamps strictly increasing, so the divisor is positive. Speed comes
                // from the chosen pair and is applied from the later stamp: if x goes from 0 to 2
                // between stamps 1 and 2, at sessionTime 2.5 the result is x = 2 + 0.5·2 = 3.
                // Inside the queued span timeLeft is negative, which places the character back
                // along the segment.
                var timeBetweenMessages = p2.TimeStamp - p1.TimeStamp;
                var speedX = (p2.NewPositionX - p1.NewPositionX) / timeBetweenMessages;
                var speedZ = (p2.NewPositionZ - p1.NewPositionZ) / timeBetweenMessages;
                var timeLeft = sessionTime - p2.TimeStamp;
                PredictedPosition = new Vector3(p2.NewPositionX + timeLeft * speedX, 0, p2.NewPositionZ + timeLeft * speedZ);

                transform.position = PredictedPosition;
                // Turns toward the movement direction at up to 450 degrees per second and picks
                // the run or idle animation trigger.
                if (speedZ != 0 || speedX != 0)
                {
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(new Vector3(speedX, 0, speedZ), Vector3.up), deltaTime * 450);
                    GetComponent<Animator>().SetTrigger("Run");
                }
                else GetComponent<Animator>().SetTrigger("Idle");
            }

            // Drains shot packets from the front of the queue while their start time has come. It
            // stops at the first packet whose time is still ahead.
            while (remotePacketsQueueFire.Count > 0 && remotePacketsQueueFire[0].StartFlightTime <= sessionTime)
            {
                // The first launch angle, multiplied by a fixed factor, sets the yaw the character
                // faces when the shot plays.
                transform.rotation = Quaternion.AngleAxis(remotePacketsQueueFire[0].LaunchAngles[0] * 0.0054933317f, Vector3.up);
                GetComponent<Animator>().SetTrigger(remotePacketsQueueFire[0].PlayerFireAnimation);
                if (playerGunController != null && playerGunController.particleFX != null)
                    playerGunController.particleFX.Play();

                remotePacketsQueueFire.RemoveAt(0);
            }
        }

        internal void Move(PlayerMoved target)
        {
            // A packet that is not newer than the last queued one clears the queue, so stamps stay
            // strictly increasing and the new packet starts a fresh queue.
            if (remotePacketsQueueMove.Count > 0 && remotePacketsQueueMove[remotePacketsQueueMove.Count - 1].TimeStamp >= target.TimeStamp)
                remotePacketsQueueMove.Clear();

            remotePacketsQueueMove.Add(target);

            // Drops the oldest packets once the second one is already past, but never trims below
            // two, so a prediction segment remains.
            while (remotePacketsQueueMove.Count > 2 && remotePacketsQueueMove[1].TimeStamp < sessionTime)
                remotePacketsQueueMove.RemoveAt(0);
        }

        internal void Fire(ProjectileStart fireData)
        {
            // Shots without an animation name are never queued.
            if (string.IsNullOrEmpty(fireData.PlayerFireAnimation))
                return;

            remotePacketsQueueFire.Add(fireData);
        }

        internal void SetCurrentWeapon(WeaponIDs weaponID, byte weaponLevel)
        {
            WeaponInfo currentWeaponInfo = Array.Find(GameSettings.Weapons, x => x.WeaponID == weaponID);


            // The old gun object is destroyed, and then the new prefab is placed under
            // GunContainer with zeroed local position and rotation.
            if (playerGunController)
                Destroy(playerGunController.gameObject);

            playerGunController = Instantiate(currentWeaponInfo.WeaponPrefab) as GunControl;
            playerGunController.transform.SetParent(GunContainer);
            playerGunController.transform.localPosition = Vector3.zero;
            playerGunController.transform.localRotation = Quaternion.identity;
        }


        internal void UpdateReloadIndicator(float? reloadingProgress)
        {
            fireRangeIndicatorController.UpdateReloadProgress(reloadingProgress);
        }

        internal void UpdateAIMPosition(Vector3 aimTarget, Vector3 cameraPosition)
        {
            fireRangeIndicatorController.SetAim(AimActive, aimTarget, cameraPosition);
        }
    }
}
