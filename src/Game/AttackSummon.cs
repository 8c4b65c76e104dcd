using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// An attack that brings creatures into the fight at its target location, on the side of its
	/// owner. Creatures whose assets still have to load are summoned when the load finishes, and
	/// the attack stays alive until then.
	/// </summary>
	[Serializable]
	public class AttackSummon : AttackBase
	{
		public static new readonly Guid TypeID = new Guid("b6e0f4a3-58c7-4d19-8a2b-d41f9e73c5a8");

		/// <summary>
		/// A summon waiting for its creature's asset to load.
		/// </summary>
		protected class SummonAsyncLoadRequest
		{
			public readonly ResourceRequest Request;
			public readonly string Path;
			public readonly Vector3 Location;
			public readonly Faction OwnerFaction;

			public SummonAsyncLoadRequest(ResourceRequest request, string path, Vector3 location, Faction ownerFaction)
			{
				Request = request;
				Path = path;
				Location = location;
				OwnerFaction = ownerFaction;
			}
		}

		protected List<SummonAsyncLoadRequest> m_summonAsyncLoadRequests = new List<SummonAsyncLoadRequest>();

		public Game.GameData.AttackSummonGameData AttackSummonData
		{
			get { return AttackData as Game.GameData.AttackSummonGameData; }
		}

		public override string GetAnalyticName()
		{
			return "attack_summon";
		}

		protected override void ImpactImpl()
		{
			ApplyOneHitUseEffects();
			PerformSummoning(TargetLocation);

			if (m_summonAsyncLoadRequests.Count == 0)
			{
				BounceOrDie();
			}
		}

		/// <summary>
		/// Summons every creature of the summon list at the location.
		/// </summary>
		protected virtual void PerformSummoning(Vector3 location)
		{
			Faction ownerFaction = ComponentUtils.GetComponent<Faction>(Owner);
			Game.GameData.SummonPath[] summons = AttackSummonData.SummonFileList;
			for (int i = 0; i < summons.Length; ++i)
			{
				if (string.IsNullOrEmpty(summons[i].Filename))
				{
					continue;
				}

				string path = System.IO.Path.GetFileNameWithoutExtension(summons[i].Filename);
				if (ResourceManager.IsAssetLoaded(path))
				{
					GameObject prefab = ResourceManager.LoadAsset(path, AssetBundleHint.Characters) as GameObject;
					CharacterStats stats = prefab != null ? prefab.GetComponent<CharacterStats>() : null;
					if (stats != null)
					{
						SummonCreature(stats, location, ownerFaction);
					}
				}
				else
				{
					ResourceRequest loadRequest = ResourceManager.LoadAssetAsync(path, AssetBundleHint.Characters);
					if (loadRequest != null)
					{
						m_summonAsyncLoadRequests.Add(new SummonAsyncLoadRequest(loadRequest, path, location, ownerFaction));
					}
				}
			}
		}

		/// <summary>
		/// Makes a copy of the creature at the location and puts it on its owner's team. A creature
		/// summoned by an ability of an owner with a pet manager becomes the owner's pet, unless the
		/// pet belongs to another ability.
		/// </summary>
		protected GameObject SummonCreature(CharacterStats creature, Vector3 location, Faction ownerFaction)
		{
			GameObject summoned = UnityEngine.Object.Instantiate(creature.gameObject);
			summoned.transform.position = location;
			if (Owner != null)
			{
				summoned.transform.rotation = Owner.transform.rotation;
			}

			Faction summonedFaction = summoned.GetComponent<Faction>();
			if (summonedFaction != null && ownerFaction != null)
			{
				summonedFaction.RealTeam = ownerFaction.CurrentTeam;
			}

			CombatPetManager petManager = ComponentUtils.GetComponent<CombatPetManager>(Owner);
			if (petManager != null && AbilityOrigin != null && (petManager.SummonAbility == null || petManager.SummonAbility == AbilityOrigin))
			{
				petManager.Init(summoned, AbilityOrigin);
			}
			return summoned;
		}

		/// <summary>
		/// Summons each creature whose load has finished. The attack ends once none is left
		/// waiting.
		/// </summary>
		protected override void UpdateImpl()
		{
			base.UpdateImpl();

			if (m_summonAsyncLoadRequests.Count == 0)
			{
				return;
			}

			for (int i = m_summonAsyncLoadRequests.Count - 1; i >= 0; --i)
			{
				SummonAsyncLoadRequest request = m_summonAsyncLoadRequests[i];
				if (!request.Request.isDone)
				{
					continue;
				}

				m_summonAsyncLoadRequests.RemoveAt(i);
				GameObject prefab = request.Request.asset as GameObject;
				CharacterStats stats = prefab != null ? prefab.GetComponent<CharacterStats>() : null;
				if (stats != null)
				{
					SummonCreature(stats, request.Location, request.OwnerFaction);
				}
			}

			if (m_summonAsyncLoadRequests.Count == 0)
			{
				BounceOrDie();
			}
		}

		protected override void CleanUp()
		{
			m_summonAsyncLoadRequests.Clear();
			base.CleanUp();
		}

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
