/*
 * View part of a character, serialized inside CharacterBehaviour and prepared with its game
 * object. It turns the visual model to follow the Rigidbody2D velocity, spins it on ice and turns
 * it back afterwards. It also spawns snow and ice particles under one shared cooldown, and plays
 * hit, fall, crack and fight visuals, the fall and crack ones as DOTween animations. Ice trails
 * are children of the model while on ice and move to the level's middle group when removed, so
 * they stay behind.
 */
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Characters.Player.Items;
using H.Games.Ski2D.Gameplay.Characters.Player.View;
using H.Games.Ski2D.Prefabs;
using H.Games.Ski2D.Serializable;
using H.Games.Ski2D.Tags;
using System;
using UnityEngine;
using DG.Tweening;

namespace H.Games.Ski2D.Gameplay.Characters
{
	[Serializable]
	public class CharacterView
	{
		private GameplayPrefabs prefabsController;
		private GameObject characterGameObject;
		private CharacterBehaviour characterBehaviour;
		[SerializeField]
		private GameObject view;

		[SerializeField]
		private SerializablePlayerParts parts;
		[SerializeField]
		private float snowSpawningDelay = 0.2f;
		[SerializeField]
		private GameObject snowEffectPrefab;

		[SerializeField]
		private GameObject iceEffectPrefab;
		[SerializeField]
		private GameObject iceTrailPrefab;
		[SerializeField]
		private MinMaxRange iceSpawningDelay;
		private float nextIceSpawningDelay;

		/// <summary>
		/// One timestamp shared by snow and ice effects, so spawning either one delays both.
		/// </summary>
		private float lastParticleEffectTime;
		[SerializeField]
		private GameObject hitStars;
		[SerializeField]
		private GameObject fightPrefab;
		[SerializeField]
		private float iceAngularSpeed;

		public void Prepare(GameObject characterGameObject)
		{
			prefabsController = SkiSingleton<GameplayPrefabs>.GetInstance();
			this.characterGameObject = characterGameObject;
			this.characterBehaviour = characterGameObject.GetComponent<CharacterBehaviour>();
		}

		public void FaceToVelocityVector()
		{
			if (characterBehaviour.movement.IsMovingOnIce)
			{
				// On ice, the model spins about x at iceAngularSpeed degrees per second instead of
				// facing the velocity.
				view.transform.Rotate(new Vector3(iceAngularSpeed * Time.deltaTime, 0f, 0f));
			}
			else
			{
				Rigidbody2D rigidbody = characterGameObject.GetComponent<Rigidbody2D>();
				// Aims the model's forward along the 2D velocity, using the character's right as
				// the up vector.
				Quaternion lookRotation = Quaternion.LookRotation(rigidbody.velocity, rigidbody.transform.right);

				if (characterBehaviour.movement.IsBackFromIce)
				{
					// After ice, the model keeps spinning the same way at twice the ice speed
					// until it is within one step of the target, then snaps to it and clears
					// IsBackFromIce. With iceAngularSpeed 180 and delta time 0.02, each step is
					// 7.2 degrees.
					float angleAround = Mathf.DeltaAngle(view.transform.rotation.eulerAngles.x, lookRotation.eulerAngles.x);
					float iceDecreaseAngle = iceAngularSpeed * Time.deltaTime * 2;
					if (angleAround < -iceDecreaseAngle || angleAround > iceDecreaseAngle)
					{
						view.transform.Rotate(new Vector3(iceDecreaseAngle, 0, 0));
					}
					else
					{
						view.transform.rotation = lookRotation;
						characterBehaviour.movement.IsBackFromIce = false;
					}

				}
				else
				{
					view.transform.rotation = lookRotation;
				}
			}
		}

		public void UpdateStartingPose()
		{
			// Fixed pose held before the character starts moving.
			view.transform.rotation = Quaternion.Euler(new Vector3(-220f, -90f, 180f));
		}

		public void TrySetDriftEffects()
		{
			if (CanSpawnParticleEffect(snowEffectPrefab, snowSpawningDelay))
			{
				SpawnParticleEffect(snowEffectPrefab);
				UpdateParticleEffectTimer();
			}
		}

		public void AddIceTrail()
		{
			GameObject. Instantiate(iceTrailPrefab, view.transform);
		}

		public void RemoveIceTrails()
		{
			// Every object in the scene with the ice trail tag is reparented to the middle group.
			GameObject[] iceTrails = GameObject.FindGameObjectsWithTag(TagManager.tags[TagType.IceTrail]);
			foreach (var iceTrail in iceTrails)
			{
				iceTrail.transform.SetParent(prefabsController.CurrentMiddleGroup.transform);
			}
		}

		public void TrySetIceEffect()
		{
			// A delay of zero means none has been drawn yet, so one is drawn from
			// iceSpawningDelay; a fresh one is drawn after each spawn.
			if (Mathf.Approximately(nextIceSpawningDelay, 0))
			{
				nextIceSpawningDelay = iceSpawningDelay.GetRandom();
			}
			if (CanSpawnParticleEffect(iceEffectPrefab, nextIceSpawningDelay))
			{
				SpawnParticleEffect(iceEffectPrefab);
				UpdateParticleEffectTimer();
				nextIceSpawningDelay = iceSpawningDelay.GetRandom();
			}
		}

		private bool CanSpawnParticleEffect(GameObject particlePrefab, float spawnDelays)
		{
			// A missing prefab turns that effect off.
			return particlePrefab != null && Time.time >= lastParticleEffectTime + spawnDelays;
		}

		private void SpawnParticleEffect(GameObject particlePrefab)
		{
			Rigidbody2D rigidbody = characterGameObject.GetComponent<Rigidbody2D>();
			// Spawned ahead of the model along the character's forward axis by a fifth of its
			// speed, for example 1 unit at speed 5, and turned to face the velocity.
			GameObject particleEffectObject = prefabsController.SpawnObject(particlePrefab, null, view.transform.position + characterGameObject.transform.forward * rigidbody.velocity.magnitude * 0.2f);
			particleEffectObject.transform.rotation = Quaternion.LookRotation(rigidbody.velocity);
		}

		private void UpdateParticleEffectTimer()
		{
			lastParticleEffectTime = Time.time;
		}

		public void DisconnectSkis()
		{
			SkiBehaviour[] skis = characterGameObject.GetComponentsInChildren<SkiBehaviour>();
			foreach (SkiBehaviour ski in skis)
			{
				ski.Disconnect();
			}
		}	

		public void PlayHitEffect()
		{
			hitStars.SetActive(true);
		}

		public void PlayFightEffect(GameObject other)
		{
			// The fight object sits halfway between the two characters.
			Vector3 fightPosition = Vector3.Lerp(characterGameObject.transform.position, other.transform.position, 0.5f);
			GameObject fight = prefabsController.SpawnObject(fightPrefab, prefabsController.CurrentMiddleGroup.transform, fightPosition);
			PutCharacterInFight(other, fight);
			PutCharacterInFight(characterGameObject, fight);
		}

		private void PutCharacterInFight(GameObject objectToPut, GameObject fightObject)
		{
			// Without its Rigidbody2D, the character leaves physics and only moves with the fight
			// object.
			objectToPut.transform.SetParent(fightObject.transform);
			Rigidbody2D rigidbody = objectToPut.GetComponent<Rigidbody2D>();
			if (rigidbody != null)
				GameObject.Destroy(rigidbody);
		}

		public void Fall()
		{
			RemoveIceTrails();
			// Relative 90 degree turn about local y over one second with an overshooting ease;
			// being blendable, it can overlap other rotation tweens.
			view.transform.DOBlendableLocalRotateBy(new Vector3(0f, -90f, 0f), 1f).SetEase(Ease.OutBack);
		}

		public void RotateByPart(PlayerPartType partType, Vector3 axis, float angle)
		{
			PlayerPartKey key = new PlayerPartKey(partType);
			// A part that is not registered leaves the view unchanged.
			if (!parts.ContainsKey(key))
				return;

			GameObject part = parts[key];
			// The target rotation is found by rotating around the part, then the rotation is reset
			// and tweened to the target over 0.3 seconds. RotateAround also moves the position,
			// and that new position is kept.
			Quaternion currentRotation = view.transform.rotation;
			view.transform.RotateAround(part.transform.position, axis, angle);
			Quaternion newRotation = view.transform.rotation;

			view.transform.rotation = currentRotation;
			view.transform.DORotateQuaternion(newRotation, 0.3f);
	
		}

		public void SetScarf(GameObject scarfPrefab)
		{
			PlayerPartKey scarfKey = new PlayerPartKey(PlayerPartType.Scarf);
			// Any existing scarf is destroyed. The new one is placed under the Body part at a
			// fixed local offset and registered under the scarf key.
			if (parts.ContainsKey(scarfKey))
				GameObject.Destroy(parts[scarfKey]);

			GameObject scarf = GameObject.Instantiate(scarfPrefab, parts[new PlayerPartKey(PlayerPartType.Body)].transform);
			scarf.transform.localPosition = new Vector3(0f, 0f, -0.17f);
			parts[scarfKey] = scarf;
		}
	}
}
