/*
 * Turns game and interface trigger events into music and sound-effect playback through Unity
 * AudioSources. Initialize creates one looping music source and an empty pool of effect sources,
 * then registers TriggerEventOccured as the static audio gate on TriggerEvent, so events flow in
 * only after the pool exists. Each event's condition type, and usually its ReferencedId cast to a
 * weapon, character, enemy, bonus, currency or form enum, selects an AudioIDs key. PlayMusic or
 * PlaySound then asks the AudioBank for a random clip under that key. Effect sources are reused
 * once idle and created on demand, and OnDestroy unregisters the gate and destroys the sources.
 */
using ExampleProject.Data;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;
using EasyStartPack.NodeSystem;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ExampleProject.Nodes
{
	/// <summary>
	/// Depends on AudioBank and UICamera being assigned from outside through their setters, and
	/// reports both to the base class through EverythingIsReadyForInit.
	/// </summary>
	internal class AudioNode : NodeBase
	{
		#region Addtitional properties 

		/// <summary>
		/// Lookup from AudioIDs to a list of candidate AudioItems. Only this class reads it,
		/// through getAudioItem, while the setter is left open to whatever code wires this node up.
		/// </summary>
		internal AudioBank AudioBank { private get; set; }

		/// <summary>
		/// Position for effects raised without a world position, such as interface clicks and wave
		/// announcements. PlaySound moves the effect source to this transform's position.
		/// </summary>
		internal Transform UICamera { private get; set; }



			
		private AudioClip currentMusicToPlay;
		/// <summary>
		/// Single source for music. Switching tracks replaces its clip rather than layering clips,
		/// so at most one music clip plays at a time.
		/// </summary>
		private AudioSource audioSourceMusic;
		/// <summary>
		/// Pool of effect sources that PlaySound grows on demand and nothing shrinks, so its size
		/// settles at the highest number of effects that overlapped at once.
		/// </summary>
		private List<AudioSource> audioSourcesNonMusic;

		private bool musicCanBePlayed;
		private bool soundCanBePlayed;

		#endregion

		/// <summary>
		/// Order matters here: the pool list is created before the handler is registered, because
		/// an event reaching PlaySound earlier would find a null list.
		/// </summary>
		protected override void Initialize ()
		{
			audioSourceMusic = CreateSource("AudioMusic");
			audioSourcesNonMusic = new List<AudioSource>();



			// Plain assignment replaces whatever handler the static gate held, so only the most
			// recently initialized node receives audio events.
			TriggerEvent.TriggerEventsGate4AudioNode = TriggerEventOccured;
		}

		/// <summary>
		/// Builds a standalone GameObject that persists across scenes and carries a preconfigured
		/// AudioSource. The caller keeps the returned source, and OnDestroy is where it gets
		/// destroyed; Name only labels the object in the hierarchy.
		/// </summary>
		private AudioSource CreateSource(string Name)
		{
			var gameObject = new GameObject(Name);
			var source = gameObject.AddComponent<AudioSource>();
			// With linear rolloff and a maxDistance of 100, volume falls in a straight line to
			// silence at 100 units from the listener. This only matters for sources with a
			// non-zero spatialBlend, so the music source, which keeps the default 2D blend, is
			// unaffected.
			source.rolloffMode = AudioRolloffMode.Linear;
			source.maxDistance = 100;
			// This is only a starting level, because PlayMusic and PlaySound overwrite volume with
			// the chosen item's volume before every play.
			source.volume = 0.5f;
			// A Doppler level of zero keeps pitch from shifting when the source or listener moves,
			// so only the random offset set in PlaySound varies the pitch.
			source.dopplerLevel = 0;
			// Sources survive scene changes, which lets looping music carry on across level loads.
			// It is also why OnDestroy has to destroy them explicitly.
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
			return source;
		}

		/// <summary>
		/// Returns one flag per dependency, UICamera first and then AudioBank. Both are needed at
		/// play time, by PlaySound for the fallback position and by getAudioItem for lookup, not by
		/// Initialize itself.
		/// </summary>
		protected override bool[] EverythingIsReadyForInit()
		{
			return new bool[] {
				UICamera != null,
				AudioBank != null
			};
		}

		/// <summary>
		/// Base teardown runs first. The gate is then cleared before the sources are destroyed, so
		/// no incoming event can start playback on a source that is being removed.
		/// </summary>
		protected override void OnDestroy()
		{
 			base.OnDestroy();

			TriggerEvent.TriggerEventsGate4AudioNode = null;

			// The music source is destroyed through its GameObject, since a DontDestroyOnLoad
			// object would otherwise persist after this node is gone.
			if (audioSourceMusic != null) GameObject.Destroy(audioSourceMusic.gameObject);

			// FindAll with the Unity object's implicit bool keeps only sources that are still
			// alive. Any already destroyed elsewhere are skipped instead of being dereferenced
			// through x.gameObject.
			if (audioSourcesNonMusic != null) audioSourcesNonMusic.FindAll((x) => x).ForEach((x) => GameObject.Destroy(x.gameObject));
		}

		/// <summary>
		/// Maps one trigger event to at most one playback call. Condition types or ids without a
		/// case fall through silently, so an unmapped value produces no sound and no error. Events
		/// whose case passes EventWorldPosition play as positioned effects, and the rest play at
		/// the UI camera.
		/// </summary>
		private void TriggerEventOccured(TriggerEvent evnt)
		{
			// Each outer case is one condition type, and the inner switches key on ReferencedId.
			// The same id number therefore means a weapon, character, enemy, bonus, currency or
			// form depending on the outer case.
			switch (evnt.ConditionType)
			{
				// Audio Bank Levels audio section

				case TriggerConditionTypes.MainMenuLoaded: PlayMusic(AudioIDs.Music_MainMenu); break;
				// The level number is expected in 1 to 10. For example, ReferencedId 4 selects
				// Music_Level4. Any other value leaves the current music looping, because
				// PlayMusic is never called.
				case TriggerConditionTypes.LevelLoaded: 
					switch (evnt.ReferencedId.Value)
					{
						case 1: PlayMusic(AudioIDs.Music_Level1); break;
						case 2: PlayMusic(AudioIDs.Music_Level2); break;
						case 3: PlayMusic(AudioIDs.Music_Level3); break;
						case 4: PlayMusic(AudioIDs.Music_Level4); break;
						case 5: PlayMusic(AudioIDs.Music_Level5); break;
						case 6: PlayMusic(AudioIDs.Music_Level6); break;
						case 7: PlayMusic(AudioIDs.Music_Level7); break;
						case 8: PlayMusic(AudioIDs.Music_Level8); break;
						case 9: PlayMusic(AudioIDs.Music_Level9); break;
						case 10: PlayMusic(AudioIDs.Music_Level10); break;
					}
					break;



				// Audio Bank Characters section

				case TriggerConditionTypes.CharacterFired:
					// ReferencedId is narrowed to a byte and then read as a WeaponIDs value, so
					// the id must carry the enum's numeric value. The same weapon mapping is
					// repeated for CharacterReload and ProjectileDead with their own AudioIDs
					// families.
					switch ((WeaponIDs)(byte)evnt.ReferencedId)
				{
					case WeaponIDs.Sword1: PlaySound(AudioIDs.CharacterFiredSword1, evnt.EventWorldPosition); break;
					case WeaponIDs.Sword2: PlaySound(AudioIDs.CharacterFiredSword2, evnt.EventWorldPosition); break;
					case WeaponIDs.Axe: PlaySound(AudioIDs.CharacterFiredAxe, evnt.EventWorldPosition); break;
					case WeaponIDs.Pistol: PlaySound(AudioIDs.CharacterFiredPistol, evnt.EventWorldPosition); break;
					case WeaponIDs.UZI: PlaySound(AudioIDs.CharacterFiredUZI, evnt.EventWorldPosition); break;
					case WeaponIDs.SMG: PlaySound(AudioIDs.CharacterFiredSMG, evnt.EventWorldPosition); break;
					case WeaponIDs.Shotgun: PlaySound(AudioIDs.CharacterFiredShotgun, evnt.EventWorldPosition); break;
					case WeaponIDs.Rifle: PlaySound(AudioIDs.CharacterFiredRifle, evnt.EventWorldPosition); break;
					case WeaponIDs.Railgun: PlaySound(AudioIDs.CharacterFiredRailgun, evnt.EventWorldPosition); break;
					case WeaponIDs.Minigun: PlaySound(AudioIDs.CharacterFiredMinigun, evnt.EventWorldPosition); break;
					case WeaponIDs.Flamer: PlaySound(AudioIDs.CharacterFiredFlamer, evnt.EventWorldPosition); break;
					case WeaponIDs.Lighter: PlaySound(AudioIDs.CharacterFiredLighter, evnt.EventWorldPosition); break;
					case WeaponIDs.Laser: PlaySound(AudioIDs.CharacterFiredLaser, evnt.EventWorldPosition); break;
					case WeaponIDs.RocketLauncher: PlaySound(AudioIDs.CharacterFiredRocketLauncher, evnt.EventWorldPosition); break;
					case WeaponIDs.GrenadeLauncher: PlaySound(AudioIDs.CharacterFiredGrenadeLauncher, evnt.EventWorldPosition); break;
				}
				break;

				// Character ids use the same byte-to-enum conversion. Only the three listed
				// character types have sounds here, and the run, idle, died and bomb cases below
				// follow the same pattern with a different AudioIDs family.
				case TriggerConditionTypes.CharacterHitted:
					switch ((CharacterTypes)(byte)evnt.ReferencedId)
					{
						case CharacterTypes.Berserk: PlaySound(AudioIDs.CharacterBerserkHitted, evnt.EventWorldPosition); break;
						case CharacterTypes.Scout: PlaySound(AudioIDs.CharacterScoutHitted, evnt.EventWorldPosition); break;
						case CharacterTypes.Warrior: PlaySound(AudioIDs.CharacterWarriorHitted, evnt.EventWorldPosition); break;
					}
					break;
				case TriggerConditionTypes.CharacterDied:
					switch ((CharacterTypes)(byte)evnt.ReferencedId)
					{
						case CharacterTypes.Berserk: PlaySound(AudioIDs.CharacterBerserkDied, evnt.EventWorldPosition); break;
						case CharacterTypes.Scout: PlaySound(AudioIDs.CharacterScoutDied, evnt.EventWorldPosition); break;
						case CharacterTypes.Warrior: PlaySound(AudioIDs.CharacterWarriorDied, evnt.EventWorldPosition); break;
					}
					break;
				case TriggerConditionTypes.CharacterRun:
					switch ((CharacterTypes)(byte)evnt.ReferencedId)
					{
						case CharacterTypes.Berserk: PlaySound(AudioIDs.CharacterBerserkRun, evnt.EventWorldPosition); break;
						case CharacterTypes.Scout: PlaySound(AudioIDs.CharacterScoutRun, evnt.EventWorldPosition); break;
						case CharacterTypes.Warrior: PlaySound(AudioIDs.CharacterWarriorRun, evnt.EventWorldPosition); break;
					}
					break;
				case TriggerConditionTypes.CharacterIdle:
					switch ((CharacterTypes)(byte)evnt.ReferencedId)
					{
						case CharacterTypes.Berserk: PlaySound(AudioIDs.CharacterBerserkIdle, evnt.EventWorldPosition); break;
						case CharacterTypes.Scout: PlaySound(AudioIDs.CharacterScoutIdle, evnt.EventWorldPosition); break;
						case CharacterTypes.Warrior: PlaySound(AudioIDs.CharacterWarriorIdle, evnt.EventWorldPosition); break;
					}
					break;
				case TriggerConditionTypes.CharacterReload:
					switch ((WeaponIDs)(byte)evnt.ReferencedId)
					{
						case WeaponIDs.Sword1: PlaySound(AudioIDs.CharacterReloadSword1, evnt.EventWorldPosition); break;
						case WeaponIDs.Sword2: PlaySound(AudioIDs.CharacterReloadSword2, evnt.EventWorldPosition); break;
						case WeaponIDs.Axe: PlaySound(AudioIDs.CharacterReloadAxe, evnt.EventWorldPosition); break;
						case WeaponIDs.Pistol: PlaySound(AudioIDs.CharacterReloadPistol, evnt.EventWorldPosition); break;
						case WeaponIDs.UZI: PlaySound(AudioIDs.CharacterReloadUZI, evnt.EventWorldPosition); break;
						case WeaponIDs.SMG: PlaySound(AudioIDs.CharacterReloadSMG, evnt.EventWorldPosition); break;
						case WeaponIDs.Shotgun: PlaySound(AudioIDs.CharacterReloadShotgun, evnt.EventWorldPosition); break;
						case WeaponIDs.Rifle: PlaySound(AudioIDs.CharacterReloadRifle, evnt.EventWorldPosition); break;
						case WeaponIDs.Railgun: PlaySound(AudioIDs.CharacterReloadRailgun, evnt.EventWorldPosition); break;
						case WeaponIDs.Minigun: PlaySound(AudioIDs.CharacterReloadMinigun, evnt.EventWorldPosition); break;
						case WeaponIDs.Flamer: PlaySound(AudioIDs.CharacterReloadFlamer, evnt.EventWorldPosition); break;
						case WeaponIDs.Lighter: PlaySound(AudioIDs.CharacterReloadLighter, evnt.EventWorldPosition); break;
						case WeaponIDs.Laser: PlaySound(AudioIDs.CharacterReloadLaser, evnt.EventWorldPosition); break;
						case WeaponIDs.RocketLauncher: PlaySound(AudioIDs.CharacterReloadRocketLauncher, evnt.EventWorldPosition); break;
						case WeaponIDs.GrenadeLauncher: PlaySound(AudioIDs.CharacterReloadGrenadeLauncher, evnt.EventWorldPosition); break;
					}
					break;
				case TriggerConditionTypes.CharacterBombCarusel:
					switch ((CharacterTypes)(byte)evnt.ReferencedId)
					{
						case CharacterTypes.Berserk: PlaySound(AudioIDs.CharacterBombCaruselBerserk, evnt.EventWorldPosition); break;
						case CharacterTypes.Scout: PlaySound(AudioIDs.CharacterBombCaruselScout, evnt.EventWorldPosition); break;
						case CharacterTypes.Warrior: PlaySound(AudioIDs.CharacterBombCaruselWarrior, evnt.EventWorldPosition); break;
					}
					break;



				// Audio Bank Collectables section

				case TriggerConditionTypes.CoinCollected:
					// Currency ids are cast through int rather than byte, as MoneySpent does
					// further down. All four coin colours have a positioned pickup sound.
					switch ((CurrencyTypes)(int)evnt.ReferencedId)
					{
						case CurrencyTypes.CoinsSilver: PlaySound(AudioIDs.CoinCollectedSilver, evnt.EventWorldPosition); break;
						case CurrencyTypes.CoinsBlue: PlaySound(AudioIDs.CoinCollectedBlue, evnt.EventWorldPosition); break;
						case CurrencyTypes.CoinsGreen: PlaySound(AudioIDs.CoinCollectedGreen, evnt.EventWorldPosition); break;
						case CurrencyTypes.CoinsRed: PlaySound(AudioIDs.CoinCollectedRed, evnt.EventWorldPosition); break;
					}
					break;
				// BonusPickedUp and BonusDropped share one BonusTypes list, and each maps it one
				// to one onto its own AudioIDs family, both positioned at the event.
				case TriggerConditionTypes.BonusPickedUp:
					switch ((BonusTypes)(byte)evnt.ReferencedId)
					{
						case BonusTypes.BombParticlesCircle: PlaySound(AudioIDs.BonusPickedUpBombParticlesCircle, evnt.EventWorldPosition); break;
						case BonusTypes.BombParticlesRandom: PlaySound(AudioIDs.BonusPickedUpBombParticlesRandom, evnt.EventWorldPosition); break;
						case BonusTypes.BombParticlesRay: PlaySound(AudioIDs.BonusPickedUpBombParticlesRay, evnt.EventWorldPosition); break;
						case BonusTypes.BombParticlesSpiral: PlaySound(AudioIDs.BonusPickedUpBombParticlesSpiral, evnt.EventWorldPosition); break;
						case BonusTypes.BombWave: PlaySound(AudioIDs.BonusPickedUpBombWave, evnt.EventWorldPosition); break;
						case BonusTypes.Health: PlaySound(AudioIDs.BonusPickedUpHealth, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponSword1: PlaySound(AudioIDs.BonusPickedUpWeaponSword1, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponSword2: PlaySound(AudioIDs.BonusPickedUpWeaponSword2, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponAxe: PlaySound(AudioIDs.BonusPickedUpWeaponAxe, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponPistol: PlaySound(AudioIDs.BonusPickedUpWeaponPistol, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponUZI: PlaySound(AudioIDs.BonusPickedUpWeaponUZI, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponSMG: PlaySound(AudioIDs.BonusPickedUpWeaponSMG, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponShotgun: PlaySound(AudioIDs.BonusPickedUpWeaponShotgun, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponRifle: PlaySound(AudioIDs.BonusPickedUpWeaponRifle, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponRailgun: PlaySound(AudioIDs.BonusPickedUpWeaponRailgun, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponMinigun: PlaySound(AudioIDs.BonusPickedUpWeaponMinigun, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponFlamer: PlaySound(AudioIDs.BonusPickedUpWeaponFlamer, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponLighter: PlaySound(AudioIDs.BonusPickedUpWeaponLighter, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponLaser: PlaySound(AudioIDs.BonusPickedUpWeaponLaser, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponRocketLauncher: PlaySound(AudioIDs.BonusPickedUpWeaponRocketLauncher, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponGrenadeLauncher: PlaySound(AudioIDs.BonusPickedUpWeaponGrenadeLauncher, evnt.EventWorldPosition); break;
					}
					break;
				case TriggerConditionTypes.BonusDropped:
					switch ((BonusTypes)(byte)evnt.ReferencedId)
					{
						case BonusTypes.BombParticlesCircle: PlaySound(AudioIDs.BonusDroppedBombParticlesCircle, evnt.EventWorldPosition); break;
						case BonusTypes.BombParticlesRandom: PlaySound(AudioIDs.BonusDroppedBombParticlesRandom, evnt.EventWorldPosition); break;
						case BonusTypes.BombParticlesRay: PlaySound(AudioIDs.BonusDroppedBombParticlesRay, evnt.EventWorldPosition); break;
						case BonusTypes.BombParticlesSpiral: PlaySound(AudioIDs.BonusDroppedBombParticlesSpiral, evnt.EventWorldPosition); break;
						case BonusTypes.BombWave: PlaySound(AudioIDs.BonusDroppedBombWave, evnt.EventWorldPosition); break;
						case BonusTypes.Health: PlaySound(AudioIDs.BonusDroppedHealth, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponSword1: PlaySound(AudioIDs.BonusDroppedWeaponSword1, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponSword2: PlaySound(AudioIDs.BonusDroppedWeaponSword2, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponAxe: PlaySound(AudioIDs.BonusDroppedWeaponAxe, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponPistol: PlaySound(AudioIDs.BonusDroppedWeaponPistol, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponUZI: PlaySound(AudioIDs.BonusDroppedWeaponUZI, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponSMG: PlaySound(AudioIDs.BonusDroppedWeaponSMG, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponShotgun: PlaySound(AudioIDs.BonusDroppedWeaponShotgun, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponRifle: PlaySound(AudioIDs.BonusDroppedWeaponRifle, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponRailgun: PlaySound(AudioIDs.BonusDroppedWeaponRailgun, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponMinigun: PlaySound(AudioIDs.BonusDroppedWeaponMinigun, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponFlamer: PlaySound(AudioIDs.BonusDroppedWeaponFlamer, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponLighter: PlaySound(AudioIDs.BonusDroppedWeaponLighter, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponLaser: PlaySound(AudioIDs.BonusDroppedWeaponLaser, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponRocketLauncher: PlaySound(AudioIDs.BonusDroppedWeaponRocketLauncher, evnt.EventWorldPosition); break;
						case BonusTypes.WeaponGrenadeLauncher: PlaySound(AudioIDs.BonusDroppedWeaponGrenadeLauncher, evnt.EventWorldPosition); break;
					}
					break;



				// Audio Bank Enemies section

				case TriggerConditionTypes.EnemyFired:
					// Each enemy family has three variants that share one sound, so Enemy3_1,
					// Enemy3_2 and Enemy3_3 all play EnemyFiredEnemy3. The same grouping repeats
					// for hit, died, run and spawn.
					switch ((EnemyTypes)(byte)evnt.ReferencedId)
					{
						case EnemyTypes.Enemy1_1: case EnemyTypes.Enemy1_2: case EnemyTypes.Enemy1_3: PlaySound(AudioIDs.EnemyFiredEnemy1, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy2_1: case EnemyTypes.Enemy2_2: case EnemyTypes.Enemy2_3: PlaySound(AudioIDs.EnemyFiredEnemy2, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy3_1: case EnemyTypes.Enemy3_2: case EnemyTypes.Enemy3_3: PlaySound(AudioIDs.EnemyFiredEnemy3, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy4_1: case EnemyTypes.Enemy4_2: case EnemyTypes.Enemy4_3: PlaySound(AudioIDs.EnemyFiredEnemy4, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy5_1: case EnemyTypes.Enemy5_2: case EnemyTypes.Enemy5_3: PlaySound(AudioIDs.EnemyFiredEnemy5, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy6_1: case EnemyTypes.Enemy6_2: case EnemyTypes.Enemy6_3: PlaySound(AudioIDs.EnemyFiredEnemy6, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy7_1: case EnemyTypes.Enemy7_2: case EnemyTypes.Enemy7_3: PlaySound(AudioIDs.EnemyFiredEnemy7, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy8_1: case EnemyTypes.Enemy8_2: case EnemyTypes.Enemy8_3: PlaySound(AudioIDs.EnemyFiredEnemy8, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy9_1: case EnemyTypes.Enemy9_2: case EnemyTypes.Enemy9_3: PlaySound(AudioIDs.EnemyFiredEnemy9, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy10_1: case EnemyTypes.Enemy10_2: case EnemyTypes.Enemy10_3: PlaySound(AudioIDs.EnemyFiredEnemy10, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy11_1: case EnemyTypes.Enemy11_2: case EnemyTypes.Enemy11_3: PlaySound(AudioIDs.EnemyFiredEnemy11, evnt.EventWorldPosition); break;
					}
					break;
				case TriggerConditionTypes.EnemyHitted:
					switch ((EnemyTypes)(byte)evnt.ReferencedId)
					{
						case EnemyTypes.Enemy1_1: case EnemyTypes.Enemy1_2: case EnemyTypes.Enemy1_3: PlaySound(AudioIDs.EnemyHittedEnemy1, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy2_1: case EnemyTypes.Enemy2_2: case EnemyTypes.Enemy2_3: PlaySound(AudioIDs.EnemyHittedEnemy2, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy3_1: case EnemyTypes.Enemy3_2: case EnemyTypes.Enemy3_3: PlaySound(AudioIDs.EnemyHittedEnemy3, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy4_1: case EnemyTypes.Enemy4_2: case EnemyTypes.Enemy4_3: PlaySound(AudioIDs.EnemyHittedEnemy4, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy5_1: case EnemyTypes.Enemy5_2: case EnemyTypes.Enemy5_3: PlaySound(AudioIDs.EnemyHittedEnemy5, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy6_1: case EnemyTypes.Enemy6_2: case EnemyTypes.Enemy6_3: PlaySound(AudioIDs.EnemyHittedEnemy6, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy7_1: case EnemyTypes.Enemy7_2: case EnemyTypes.Enemy7_3: PlaySound(AudioIDs.EnemyHittedEnemy7, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy8_1: case EnemyTypes.Enemy8_2: case EnemyTypes.Enemy8_3: PlaySound(AudioIDs.EnemyHittedEnemy8, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy9_1: case EnemyTypes.Enemy9_2: case EnemyTypes.Enemy9_3: PlaySound(AudioIDs.EnemyHittedEnemy9, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy10_1: case EnemyTypes.Enemy10_2: case EnemyTypes.Enemy10_3: PlaySound(AudioIDs.EnemyHittedEnemy10, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy11_1: case EnemyTypes.Enemy11_2: case EnemyTypes.Enemy11_3: PlaySound(AudioIDs.EnemyHittedEnemy11, evnt.EventWorldPosition); break;
					}
					break;
				case TriggerConditionTypes.EnemyDied:
					switch ((EnemyTypes)(byte)evnt.ReferencedId)
					{
						case EnemyTypes.Enemy1_1: case EnemyTypes.Enemy1_2: case EnemyTypes.Enemy1_3: PlaySound(AudioIDs.EnemyDiedEnemy1, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy2_1: case EnemyTypes.Enemy2_2: case EnemyTypes.Enemy2_3: PlaySound(AudioIDs.EnemyDiedEnemy2, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy3_1: case EnemyTypes.Enemy3_2: case EnemyTypes.Enemy3_3: PlaySound(AudioIDs.EnemyDiedEnemy3, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy4_1: case EnemyTypes.Enemy4_2: case EnemyTypes.Enemy4_3: PlaySound(AudioIDs.EnemyDiedEnemy4, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy5_1: case EnemyTypes.Enemy5_2: case EnemyTypes.Enemy5_3: PlaySound(AudioIDs.EnemyDiedEnemy5, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy6_1: case EnemyTypes.Enemy6_2: case EnemyTypes.Enemy6_3: PlaySound(AudioIDs.EnemyDiedEnemy6, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy7_1: case EnemyTypes.Enemy7_2: case EnemyTypes.Enemy7_3: PlaySound(AudioIDs.EnemyDiedEnemy7, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy8_1: case EnemyTypes.Enemy8_2: case EnemyTypes.Enemy8_3: PlaySound(AudioIDs.EnemyDiedEnemy8, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy9_1: case EnemyTypes.Enemy9_2: case EnemyTypes.Enemy9_3: PlaySound(AudioIDs.EnemyDiedEnemy9, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy10_1: case EnemyTypes.Enemy10_2: case EnemyTypes.Enemy10_3: PlaySound(AudioIDs.EnemyDiedEnemy10, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy11_1: case EnemyTypes.Enemy11_2: case EnemyTypes.Enemy11_3: PlaySound(AudioIDs.EnemyDiedEnemy11, evnt.EventWorldPosition); break;
					}
					break;
				case TriggerConditionTypes.EnemyRun:
					switch ((EnemyTypes)(byte)evnt.ReferencedId)
					{
						case EnemyTypes.Enemy1_1: case EnemyTypes.Enemy1_2: case EnemyTypes.Enemy1_3: PlaySound(AudioIDs.EnemyRunEnemy1, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy2_1: case EnemyTypes.Enemy2_2: case EnemyTypes.Enemy2_3: PlaySound(AudioIDs.EnemyRunEnemy2, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy3_1: case EnemyTypes.Enemy3_2: case EnemyTypes.Enemy3_3: PlaySound(AudioIDs.EnemyRunEnemy3, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy4_1: case EnemyTypes.Enemy4_2: case EnemyTypes.Enemy4_3: PlaySound(AudioIDs.EnemyRunEnemy4, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy5_1: case EnemyTypes.Enemy5_2: case EnemyTypes.Enemy5_3: PlaySound(AudioIDs.EnemyRunEnemy5, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy6_1: case EnemyTypes.Enemy6_2: case EnemyTypes.Enemy6_3: PlaySound(AudioIDs.EnemyRunEnemy6, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy7_1: case EnemyTypes.Enemy7_2: case EnemyTypes.Enemy7_3: PlaySound(AudioIDs.EnemyRunEnemy7, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy8_1: case EnemyTypes.Enemy8_2: case EnemyTypes.Enemy8_3: PlaySound(AudioIDs.EnemyRunEnemy8, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy9_1: case EnemyTypes.Enemy9_2: case EnemyTypes.Enemy9_3: PlaySound(AudioIDs.EnemyRunEnemy9, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy10_1: case EnemyTypes.Enemy10_2: case EnemyTypes.Enemy10_3: PlaySound(AudioIDs.EnemyRunEnemy10, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy11_1: case EnemyTypes.Enemy11_2: case EnemyTypes.Enemy11_3: PlaySound(AudioIDs.EnemyRunEnemy11, evnt.EventWorldPosition); break;
					}
					break;
				case TriggerConditionTypes.EnemySpawn:
					switch ((EnemyTypes)(byte)evnt.ReferencedId)
					{
						case EnemyTypes.Enemy1_1: case EnemyTypes.Enemy1_2: case EnemyTypes.Enemy1_3: PlaySound(AudioIDs.EnemySpawnEnemy1, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy2_1: case EnemyTypes.Enemy2_2: case EnemyTypes.Enemy2_3: PlaySound(AudioIDs.EnemySpawnEnemy2, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy3_1: case EnemyTypes.Enemy3_2: case EnemyTypes.Enemy3_3: PlaySound(AudioIDs.EnemySpawnEnemy3, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy4_1: case EnemyTypes.Enemy4_2: case EnemyTypes.Enemy4_3: PlaySound(AudioIDs.EnemySpawnEnemy4, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy5_1: case EnemyTypes.Enemy5_2: case EnemyTypes.Enemy5_3: PlaySound(AudioIDs.EnemySpawnEnemy5, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy6_1: case EnemyTypes.Enemy6_2: case EnemyTypes.Enemy6_3: PlaySound(AudioIDs.EnemySpawnEnemy6, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy7_1: case EnemyTypes.Enemy7_2: case EnemyTypes.Enemy7_3: PlaySound(AudioIDs.EnemySpawnEnemy7, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy8_1: case EnemyTypes.Enemy8_2: case EnemyTypes.Enemy8_3: PlaySound(AudioIDs.EnemySpawnEnemy8, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy9_1: case EnemyTypes.Enemy9_2: case EnemyTypes.Enemy9_3: PlaySound(AudioIDs.EnemySpawnEnemy9, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy10_1: case EnemyTypes.Enemy10_2: case EnemyTypes.Enemy10_3: PlaySound(AudioIDs.EnemySpawnEnemy10, evnt.EventWorldPosition); break;
						case EnemyTypes.Enemy11_1: case EnemyTypes.Enemy11_2: case EnemyTypes.Enemy11_3: PlaySound(AudioIDs.EnemySpawnEnemy11, evnt.EventWorldPosition); break;
					}
					break;



				// Audio Bank Common section

				case TriggerConditionTypes.NewWave: PlaySound(AudioIDs.NewWave); break;
				// Like NewWave above, these game-state sounds pass no position, so PlaySound
				// places them at the UI camera.
				case TriggerConditionTypes.WaveCompleted: PlaySound(AudioIDs.WaveCompleted); break;
				case TriggerConditionTypes.GameOver: PlaySound(AudioIDs.GameOver); break;
				case TriggerConditionTypes.LevelFinished: PlaySound(AudioIDs.LevelFinished); break;


				// Audio Bank Interface section
			
				case TriggerConditionTypes.InterfaceButtonClicked: PlaySound(AudioIDs.InterfaceButtonClicked); break;
				case TriggerConditionTypes.InterfaceButtonHover: PlaySound(AudioIDs.InterfaceButtonHover); break;



				// Window sounds are chosen by form kind, read as UIFormTypes through an int cast.
				// All three kinds are non-positional.
				case TriggerConditionTypes.InterfaceWindowOpened:
					switch ((UIFormTypes)(int)evnt.ReferencedId)
					{
						case UIFormTypes.Screen: PlaySound(AudioIDs.InterfaceWindowOpenedScreen); break;
						case UIFormTypes.Popup: PlaySound(AudioIDs.InterfaceWindowOpenedPopup); break;
						case UIFormTypes.VR_HUD: PlaySound(AudioIDs.InterfaceWindowOpenedVR_HUD); break;
					}
					break;
				case TriggerConditionTypes.InterfaceWindowClosed:
					switch ((UIFormTypes)(int)evnt.ReferencedId)
					{
						case UIFormTypes.Screen: PlaySound(AudioIDs.InterfaceWindowClosedScreen); break;
						case UIFormTypes.Popup: PlaySound(AudioIDs.InterfaceWindowClosedPopup); break;
						case UIFormTypes.VR_HUD: PlaySound(AudioIDs.InterfaceWindowClosedVR_HUD); break;
					}
					break;



				case TriggerConditionTypes.InterfaceUpgradeBought: PlaySound(AudioIDs.InterfaceUpgradeBought); break;



				// Mirrors the currency mapping of CoinCollected but passes no position, so the
				// sound plays at the camera rather than at a spot in the world.
				case TriggerConditionTypes.MoneySpent:
					switch ((CurrencyTypes)(int)evnt.ReferencedId)
					{
						case CurrencyTypes.CoinsSilver: PlaySound(AudioIDs.MoneySpentSilver); break;
						case CurrencyTypes.CoinsRed: PlaySound(AudioIDs.MoneySpentRed); break;
						case CurrencyTypes.CoinsBlue: PlaySound(AudioIDs.MoneySpentBlue); break;
						case CurrencyTypes.CoinsGreen: PlaySound(AudioIDs.MoneySpentGreen); break;
					}
					break;



				// Projectile-end sounds reuse the weapon id mapping and play at
				// EventWorldPosition.
				case TriggerConditionTypes.ProjectileDead:
					switch ((WeaponIDs)(byte)evnt.ReferencedId)
				{
					case WeaponIDs.Sword1: PlaySound(AudioIDs.ProjectileDeadSword1, evnt.EventWorldPosition); break;
					case WeaponIDs.Sword2: PlaySound(AudioIDs.ProjectileDeadSword2, evnt.EventWorldPosition); break;
					case WeaponIDs.Axe: PlaySound(AudioIDs.ProjectileDeadAxe, evnt.EventWorldPosition); break;
					case WeaponIDs.Pistol: PlaySound(AudioIDs.ProjectileDeadPistol, evnt.EventWorldPosition); break;
					case WeaponIDs.UZI: PlaySound(AudioIDs.ProjectileDeadUZI, evnt.EventWorldPosition); break;
					case WeaponIDs.SMG: PlaySound(AudioIDs.ProjectileDeadSMG, evnt.EventWorldPosition); break;
					case WeaponIDs.Shotgun: PlaySound(AudioIDs.ProjectileDeadShotgun, evnt.EventWorldPosition); break;
					case WeaponIDs.Rifle: PlaySound(AudioIDs.ProjectileDeadRifle, evnt.EventWorldPosition); break;
					case WeaponIDs.Railgun: PlaySound(AudioIDs.ProjectileDeadRailgun, evnt.EventWorldPosition); break;
					case WeaponIDs.Minigun: PlaySound(AudioIDs.ProjectileDeadMinigun, evnt.EventWorldPosition); break;
					case WeaponIDs.Flamer: PlaySound(AudioIDs.ProjectileDeadFlamer, evnt.EventWorldPosition); break;
					case WeaponIDs.Lighter: PlaySound(AudioIDs.ProjectileDeadLighter, evnt.EventWorldPosition); break;
					case WeaponIDs.Laser: PlaySound(AudioIDs.ProjectileDeadLaser, evnt.EventWorldPosition); break;
					case WeaponIDs.RocketLauncher: PlaySound(AudioIDs.ProjectileDeadRocketLauncher, evnt.EventWorldPosition); break;
					case WeaponIDs.GrenadeLauncher: PlaySound(AudioIDs.ProjectileDeadGrenadeLauncher, evnt.EventWorldPosition); break;
				}
				break;
			}
		}


		#region Audio part

		/// <summary>
		/// Picks one variant at random from the bank's list for audioID, so repeated events can
		/// sound different. Random.Range with ints excludes the upper bound, so with three items
		/// the index is 0, 1 or 2. It returns null when the list is missing or empty, and both play
		/// methods treat that as nothing to play.
		/// </summary>
		private AudioItem getAudioItem(AudioIDs audioID)
		{
			List<AudioItem> audios = AudioBank[audioID];

			if (audios != null && audios.Count > 0)
			{
				return audios[UnityEngine.Random.Range(0, audios.Count)];
			}

			return null;
		}

		/// <summary>
		/// Replaces the music clip and restarts it looping at the item's volume. Calling Play on a
		/// source that is already playing starts again from the beginning, so raising the same
		/// level event again restarts the track.
		/// </summary>
		private void PlayMusic(AudioIDs audioID)
		{
			AudioItem audioItem = getAudioItem(audioID);

			if (audioItem != null)
			{
				AudioClip clip = audioItem.clip;
				// Unity's implicit bool is false for a null or destroyed clip, so an item without
				// a usable clip leaves the current music untouched.
				if (clip)
				{
					audioSourceMusic.clip = clip;
					audioSourceMusic.loop = true;
					audioSourceMusic.volume = audioItem.volume;
					audioSourceMusic.Play();
				}
			}
		}

		/// <summary>
		/// Plays one effect on an idle pooled source, or on a new one when all are busy. A null
		/// worldPosition means non-positional, and such sounds are placed at UICamera, so UICamera
		/// must be set whenever such an event can arrive.
		/// </summary>
		private void PlaySound(AudioIDs audioID, Vector3? worldPosition = null)
		{
			AudioItem audioItem = getAudioItem(audioID);

			if (audioItem != null)
			{
				AudioClip clip = audioItem.clip;
				if (clip != null)
				{
					AudioSource target = null;

					// A linear scan takes the first source that is not currently playing. A
					// finished source is reused as it is and keeps the spatialBlend set when it
					// was created.
					var count = audioSourcesNonMusic.Count;
					for (var i = 0; i < count; i++)
					{
						var source = audioSourcesNonMusic[i];

						if (!source.isPlaying)
						{
							target = source;
							break;
						}
					}

					// Every pooled source is busy at this point. The new one is named after the
					// current pool size, so with sources 0 to 2 playing it becomes
					// AudioNonMusic_3.
					if (target == null)
					{
						target = CreateSource("AudioNonMusic_" + audioSourcesNonMusic.Count);
						// Effects are fully 3D, so the rolloff and the position below apply.
						target.spatialBlend = 1f;
						audioSourcesNonMusic.Add(target);
					}

					target.clip = clip;
					// Moves the source to the event position, or to the camera for non-positional
					// sounds. With full 3D blend and linear rolloff, an effect 50 units from the
					// AudioListener plays at about half its item volume.
					target.transform.position = worldPosition.HasValue ? worldPosition.Value : UICamera.position;
					// A random pitch between 0.9 and 1.1 varies repeated effects. For example, an
					// offset of -0.05 gives a pitch of 0.95, slightly lower and slower. Pitch is
					// set again on every play, so a reused source never keeps an earlier offset.
					target.pitch = 1.0f + UnityEngine.Random.Range(-0.1f, 0.1f);
					target.volume = audioItem.volume;
					// Play starts the clip from the beginning. The source counts as busy until it
					// stops, which is the condition the idle scan above checks.
					target.Play();
				}
			}
		}

		#endregion

	}
}
