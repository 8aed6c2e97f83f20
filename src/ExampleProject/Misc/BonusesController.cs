/*
 * Keeps the level's bonuses in one dictionary keyed by bonus id, fed only by room packets. The
 * constructor hooks Spawn and Remove into the packet handler table for BonusSpawn and BonusRemove.
 * RollBonusOnEnemyKilled only builds a BonusSpawn packet and stores nothing, so a rolled bonus
 * appears only once that packet comes back through the handler. Update expires bonuses locally and
 * reports a pickup once per bonus; the view stays until a BonusRemove packet or expiry removes it.
 */
using System;
using System.Collections.Generic;
using ExampleProject.DTO;
using ExampleProject.DTO.Packets;
using ExampleProject.Enums;
using UnityEngine;

namespace ExampleProject.Misc
{
    /// <summary>
    /// The bonuses of a level: rolls a drop when an enemy dies, shows the bonuses that the room
    /// announces, lets the local player pick them up, and removes them when taken or expired.
    /// </summary>
    internal class BonusesController
    {
        /// <summary>
        /// Random.value above this skips the drop, so a value of 0.2 drops and 0.5 does not:
        /// roughly 35% of kills, before the distance checks.
        /// </summary>
        private const float dropChance = 0.35f;
        /// <summary>
        /// Seconds of session time; a bonus spawned at 100 expires on the first Update where
        /// sessionTime exceeds 120.
        /// </summary>
        private const float lifeTime = 20f;

        private class Bonus
        {
            internal BonusTypes Type;
            internal float SpawnTime;
            internal BonusController View;
            internal bool Collected;
        }

        private readonly BonusController bonusPrefab;
        private readonly Transform cameraTransform;
        private readonly Func<Collider, bool> isLocalAlivePlayer;
        private readonly BonusTypes[] availableBonuses;
        private readonly float minDistanceBetweenBonuses;
        private readonly float minDistanceFromBonusToPlayer;
        private readonly Action<uint, BonusTypes, Vector3> onBonusCollected;
        /// <summary>
        /// Filled only by Spawn and emptied by Remove and Clear, so it mirrors what the room has
        /// announced.
        /// </summary>
        private readonly Dictionary<uint, Bonus> bonuses = new Dictionary<uint, Bonus>();

        /// <summary>
        /// The level and the weapon bonus material dress the bonuses' art, which is blank here.
        /// </summary>
        internal BonusesController(LevelConfiguration level, BonusController bonusPrefab, Transform cameraTransform,
            Func<Collider, bool> isLocalAlivePlayer, BonusTypes[] availableBonuses, float minDistanceBetweenBonuses,
            Material weaponBonusMaterial, float minDistanceFromBonusToPlayer,
            Action<uint, BonusTypes, Vector3> onBonusCollected, Dictionary<OpCodes, Action<byte[]>> gateHandler)
        {
            this.bonusPrefab = bonusPrefab;
            this.cameraTransform = cameraTransform;
            this.isLocalAlivePlayer = isLocalAlivePlayer;
            this.availableBonuses = availableBonuses;
            this.minDistanceBetweenBonuses = minDistanceBetweenBonuses;
            this.minDistanceFromBonusToPlayer = minDistanceFromBonusToPlayer;
            this.onBonusCollected = onBonusCollected;

            // Dictionary.Add throws if an opcode already has a handler, so one handler table can
            // serve only one controller.
            gateHandler.Add(OpCodes.BonusSpawn, data => Spawn(new BonusSpawn().FillFromStream(data) as BonusSpawn));
            gateHandler.Add(OpCodes.BonusRemove, data => Remove(new BonusRemove().FillFromStream(data) as BonusRemove));
        }

        /// <summary>
        /// A bonus drops by chance where the enemy died, unless that spot is too close to the
        /// player or to another bonus. Null when nothing drops.
        /// </summary>
        internal BonusSpawn RollBonusOnEnemyKilled(Vector3 deathPosition, Vector3 playerPosition, float sessionTime)
        {
            // Flattening both points measures distances on the ground plane, which matches the
            // packet carrying only X and Z.
            deathPosition.y = 0f;
            playerPosition.y = 0f;
            if (availableBonuses.Length == 0 || UnityEngine.Random.value > dropChance)
                return null;
            if ((deathPosition - playerPosition).magnitude < minDistanceFromBonusToPlayer)
                return null;
            foreach (var bonus in bonuses.Values)
                if ((bonus.View.transform.position - deathPosition).magnitude < minDistanceBetweenBonuses)
                    return null;

            // Random ids keep bonuses rolled by different players apart.
            uint bonusID = 0;
            // Id 0 is never issued, and an id already in use is redrawn. A negative draw wraps on
            // the cast, so -1 becomes 4294967295.
            while (bonusID == 0 || bonuses.ContainsKey(bonusID))
                bonusID = (uint)UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            return new BonusSpawn
            {
                BonusID = bonusID,
                SpawnTime = sessionTime,
                SpawnPositionX = deathPosition.x,
                SpawnPositionZ = deathPosition.z,
                BonusType = availableBonuses[UnityEngine.Random.Range(0, availableBonuses.Length)]
            };
        }

        /// <summary>
        /// Expires old bonuses and offers the ones the local player stands on.
        /// </summary>
        internal void Update(float sessionTime)
        {
            // The loop walks a copy because Remove deletes entries from the dictionary while it
            // runs.
            foreach (var pair in new List<KeyValuePair<uint, Bonus>>(bonuses))
            {
                var bonus = pair.Value;
                if (sessionTime - bonus.SpawnTime > lifeTime)
                {
                    // Marking the bonus expired makes Remove destroy it without raising the pickup
                    // event.
                    Remove(new BonusRemove { BonusID = pair.Key, BonusExpired = true });
                    continue;
                }
                if (bonus.Collected)
                    continue;
                var position = bonus.View.transform.position;
                // The mask limits the sphere test to the Player layer, and isLocalAlivePlayer then
                // filters out other and dead players.
                foreach (var collider in Physics.OverlapSphere(position, bonus.View.PickUpRadius, 1 << (int)LayerNames.Player))
                    if (isLocalAlivePlayer(collider))
                    {
                        // Taken once; the bonus goes when the room confirms the removal.
                        bonus.Collected = true;
                        onBonusCollected(pair.Key, bonus.Type, position);
                        break;
                    }
            }
        }

        internal void Clear()
        {
            foreach (var bonus in bonuses.Values)
                if (bonus.View)
                    UnityEngine.Object.Destroy(bonus.View.gameObject);
            bonuses.Clear();
        }

        private void Spawn(BonusSpawn packet)
        {
            // A duplicate spawn packet for a known id is ignored, so each id shows one view.
            if (bonuses.ContainsKey(packet.BonusID))
                return;
            var position = new Vector3(packet.SpawnPositionX, 0f, packet.SpawnPositionZ);
            var view = UnityEngine.Object.Instantiate(bonusPrefab, position, Quaternion.identity) as BonusController;
            view.name = packet.BonusType.ToString();
            view.gameObject.AddComponent<RotateToCamera>().targetCamera = cameraTransform;
            bonuses.Add(packet.BonusID, new Bonus { Type = packet.BonusType, SpawnTime = packet.SpawnTime, View = view });
            Data.TriggerEvent.BonusDropped(packet.BonusType, position);
        }

        private void Remove(BonusRemove packet)
        {
            Bonus bonus;
            if (!bonuses.TryGetValue(packet.BonusID, out bonus))
                return;
            bonuses.Remove(packet.BonusID);
            // Only a removal that is not an expiry counts as a pickup for the event.
            if (!packet.BonusExpired)
                Data.TriggerEvent.BonusPickedUp(bonus.Type, bonus.View.transform.position);
            UnityEngine.Object.Destroy(bonus.View.gameObject);
        }
    }
}
