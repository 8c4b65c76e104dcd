using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A trait whose resource builds up during combat, up to a cap, and goes back to its starting
	/// amount when combat ends. Its amounts come from an AccruedResourceTraitGameData.
	/// </summary>
	public class AccruedResourceTrait : GenericAbility
	{
		private int m_resource;

		private AccruedResourceTraitGameData TraitData
		{
			get { return GenericAbilityData as AccruedResourceTraitGameData ?? AccruedResourceTraitGameData.Empty; }
		}

		public override void Initialize(GenericAbilityGameData data, GameObject owner, AbilitySource source)
		{
			base.Initialize(data, owner, source);
			m_resource = Mathf.Min(TraitData.StartingResource, GetResourceMax());
		}

		public int GetResource()
		{
			return m_resource;
		}

		public int GetResourceMax()
		{
			return TraitData.MaxResource;
		}

		public int GetSelfEmpowerRestoreCount()
		{
			return TraitData.SelfEmpowerRestoreCount;
		}

		public void ExpendResource(int amount)
		{
			m_resource = Mathf.Max(0, m_resource - amount);
		}

		public void RestoreResource(int amount)
		{
			m_resource = Mathf.Min(GetResourceMax(), m_resource + amount);
		}

		public override void HandleOnCombatEnd()
		{
			base.HandleOnCombatEnd();
			m_resource = Mathf.Min(TraitData.StartingResource, GetResourceMax());
		}
	}
}
