/*
 * Sends the owner on a short walk to a random spot near its summoner, or near itself if it has
 * none, and finishes on arrival or when no spot can be found.
 */
using Game.GameData;
using Onyx;
using System;
using UnityEngine;

namespace Game.AI
{
	public class PetInvestigateState : AIState
	{
		private PathingParams m_pathingParams;
		private PathingController m_pathingController;

		private const float minRange = 3.5f;
		private const float maxRange = 4.5f;
		private const float arrivalDistance = 0.5f;

		public PetInvestigateState()
			: base()
		{
			m_pathingParams = new PathingParams();
			m_pathingController = new PathingController();
		}

		public override void Reset()
		{
			base.Reset();

			m_pathingParams.Reset();
			m_pathingController.Reset();
		}

		public override void OnFirstUpdate()
		{
			AIController aiController = Owner.GetComponent<AIController>();

			GameObject summoner = aiController.Summoner;

			if (summoner == null)
			{
				summoner = Owner;
			}

			Mover mover = Owner.GetComponent<Mover>();

			int maxAttempts = 30;
			bool success = false;

			Vector3 pos = summoner.transform.position;

			// Each try picks a random direction at a distance between 3.5 and 4.5 and accepts the
			// point only if the summoner has line of sight to it and it maps onto the NavMesh; at
			// most 30 tries are made.
			for (int i = 0; i < maxAttempts && !success; ++i)
			{
				m_pathingParams.Destination = summoner.transform.position + Onyx.Math.ToVector3(UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(minRange, maxRange));

				bool hasLOS = GameUtilities.LineofSight(summoner.transform.position, m_pathingParams.Destination, 1f);

				// On success pos holds the NavMesh position, which becomes the destination instead
				// of the raw random point.
				bool positionOnNavMesh = NavMeshUtility.GetPositionOnNavMesh(m_pathingParams.Destination, mover, out pos);

				success = hasLOS && positionOnNavMesh;
			}

			if (!success)
			{
				// After 30 failed tries the state ends without moving.
				m_isStateFinished = true;
				return;
			}

			m_pathingParams.Destination = pos;
			m_pathingParams.MovementType = Game.GameData.MovementType.Walk;
			m_pathingParams.ArrivalDistance = arrivalDistance;

			mover.enabled = true;
			m_pathingController.Init(Owner, m_pathingParams, true);
		}

		public override void Update()
		{
			m_pathingController.Update();

			if (m_pathingController.ReachedDestination())
			{
				m_isStateFinished = true;
				return;
			}
		}
	}
}
