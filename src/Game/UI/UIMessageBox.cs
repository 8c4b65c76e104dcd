using System;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A message with its buttons. Ending it with a button's result raises OnDialogEnd, and
	/// OnDialogAffirmative for an affirmative answer, then closes it.
	/// </summary>
	public class UIMessageBox : MonoBehaviour
	{
		public enum ButtonStyle
		{
			Ok,
			OkCancel,
			AcceptCancel,
			YesNo
		}

		public enum Result
		{
			Affirmative,
			Negative,
			Cancel
		}

		public delegate void OnEndDialog(Result result, UIMessageBox sender);

		public event OnEndDialog OnDialogEnd;

		public event Action<UIMessageBox> OnDialogAffirmative;

		public ButtonStyle Style { get; private set; }

		public string Title { get; private set; }

		public string Message { get; private set; }

		public void SetData(ButtonStyle style, string title, string message)
		{
			Style = style;
			Title = title ?? string.Empty;
			Message = message ?? string.Empty;
		}

		public void End(Result result)
		{
			if (OnDialogEnd != null)
			{
				OnDialogEnd(result, this);
			}
			if (result == Result.Affirmative && OnDialogAffirmative != null)
			{
				OnDialogAffirmative(this);
			}
			if (UIWindowManager.Instance)
			{
				UIWindowManager.Instance.WindowHidden(this);
			}
			Destroy(gameObject);
		}
	}
}
