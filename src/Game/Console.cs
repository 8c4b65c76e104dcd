using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The in-game message log (combat and system messages). Messages are kept in order; a
	/// batched message also carries the attack it reports, and may have a detail line.
	/// </summary>
	public static class Console
	{
		public class BatchedAttackData
		{
			public readonly DamageInfo DamageInfo;
			public readonly AttackBase Attack;

			public BatchedAttackData(DamageInfo damageInfo)
			{
				DamageInfo = damageInfo;
				Attack = damageInfo != null ? damageInfo.Attack : null;
			}

			public BatchedAttackData(AttackBase attack)
			{
				Attack = attack;
			}

			public static implicit operator BatchedAttackData(DamageInfo damageInfo)
			{
				return new BatchedAttackData(damageInfo);
			}

			public static implicit operator BatchedAttackData(AttackBase attack)
			{
				return new BatchedAttackData(attack);
			}
		}

		public class Message
		{
			public string Text;
			public string Detail;
			public GameObject Owner;
			public Color Color;
			public BatchedAttackData AttackData;
		}

		private static readonly List<Message> s_messages = new List<Message>();

		/// <summary>
		/// The log position taken by the last ResetMessageDelta, where InsertBatchedMessage puts
		/// messages that belong to that moment.
		/// </summary>
		public static int MessageDelta { get; private set; }

		public static IList<Message> Messages
		{
			get { return s_messages.AsReadOnly(); }
		}

		public static string Format(string format, params object[] args)
		{
			return StringUtility.Format(format, args);
		}

		public static void AddMessage(string text)
		{
			AddMessage(text, null, Color.white);
		}

		public static void AddMessage(string text, Color color)
		{
			AddMessage(text, null, color);
		}

		public static void AddMessage(string text, GameObject owner)
		{
			AddMessage(text, owner, Color.white);
		}

		public static void AddMessage(string text, GameObject owner, Color color)
		{
			s_messages.Add(new Message { Text = text, Owner = owner, Color = color });
		}

		public static void AddBatchedMessage(string text, GameObject owner, Color color, BatchedAttackData attackData)
		{
			AddBatchedMessage(text, string.Empty, owner, color, attackData);
		}

		public static void AddBatchedMessage(string text, string detail, GameObject owner, Color color, BatchedAttackData attackData)
		{
			s_messages.Add(new Message { Text = text, Detail = detail, Owner = owner, Color = color, AttackData = attackData });
		}

		/// <summary>
		/// Puts the message at position delta of the log (clamped to the log), rather than at
		/// its end.
		/// </summary>
		public static void InsertBatchedMessage(string text, string detail, GameObject owner, Color color, int delta, BatchedAttackData attackData)
		{
			int index = Mathf.Clamp(delta, 0, s_messages.Count);
			s_messages.Insert(index, new Message { Text = text, Detail = detail, Owner = owner, Color = color, AttackData = attackData });
		}

		public static void ResetMessageDelta()
		{
			MessageDelta = s_messages.Count;
		}
	}
}
