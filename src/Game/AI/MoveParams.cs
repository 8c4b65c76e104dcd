/*
 * Describes one AI move request: where to go, how to move, whether line of sight is needed, and
 * whether to show a destination circle or raise a script callback. The destination follows the
 * target object while one is set and otherwise falls back to the stored position of the base
 * parameters. Reset returns every field to its default so one instance can be reused for a new
 * move.
 */
using Game.GameData;
using UnityEngine;

namespace Game.AI
{
	/// <summary>
	/// A move to a target object, or to Position when there is none, ending within Radius.
	/// </summary>
	public class MoveParams : Onyx.AIPositionRadiusParams, IMoveParams
	{
		public GameObject Target;

		public MovementType MovementType;

		public bool RequiresLineOfSight;

		public bool ShowDestinationCircle;

		public bool ScriptCallback;

		public override void Reset()
		{
			// base.Reset runs first so the inherited position and radius are cleared along with
			// the fields below.
			base.Reset();
			Target = null;
			MovementType = MovementType.Walk;
			RequiresLineOfSight = false;
			ShowDestinationCircle = false;
			ScriptCallback = false;
		}

		public override Vector3 GetPosition()
		{
			// Unity's overloaded equality treats a destroyed object as null, so a destroyed target
			// also falls back to the stored position.
			if (Target != null)
			{
				return Target.transform.position;
			}
			return base.GetPosition();
		}

		public override GameObject GetTargetObject()
		{
			return Target;
		}

		public override void SetTargetObject(GameObject targetObject)
		{
			Target = targetObject;
		}

		public MovementType GetMovementType()
		{
			return MovementType;
		}

		public bool GetRequiresLOS()
		{
			return RequiresLineOfSight;
		}

		public bool GetShowDestinationCircle()
		{
			return ShowDestinationCircle;
		}

		public bool HasScriptCallback()
		{
			return ScriptCallback;
		}

		public override string GetDebugText()
		{
			return (Target != null ? "Target - " + Target.name + "\n" : "") + base.GetDebugText() + "\nMovement - " + MovementType;
		}
	}
}
