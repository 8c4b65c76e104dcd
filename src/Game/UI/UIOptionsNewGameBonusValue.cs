/*
 * Shows a new-game bonus point figure on a TextMeshPro label, picked by DisplayType: total points
 * earned, points still left, or points spent. Start seeds the value and draws the label once, then
 * every Update recomputes the value from GlobalAchievementTracker and NewGameBonusManager and
 * redraws the label only when the number has changed.
 */
using UnityEngine;

namespace Game.UI {
public class UIOptionsNewGameBonusValue : MonoBehaviour {
	private void Start () {
		// Seeds with the total whatever DisplayType is; for the other modes the first Update
		// recomputes it and redraws if it differs.
		this.m_value = GlobalAchievementTracker.GetTotalNewGameBonusPoints();
		this.UpdateLabel();
	}
	
	private void Update () {
		float value_old = (float)this.m_value;
		this.GetNewValue();
		if ((this.m_value) != value_old) {
            this.UpdateLabel();
		}
	}
	
	private void GetNewValue () {
		switch (this.DisplayType) {
			case ValueDisplayType.TotalPointsAcculmulated: {
				this.m_value = GlobalAchievementTracker.GetTotalNewGameBonusPoints();
				break;
			}
			case ValueDisplayType.PointsRemaining: {
				// Remaining is total earned minus total spent; for example, 10 earned and 4 spent
				// gives 6.
				this.m_value = GlobalAchievementTracker.GetTotalNewGameBonusPoints() - NewGameBonusManager.Instance.GetTotalPointsSpent();
				break;
			}
			case ValueDisplayType.PointsSpent: {
				this.m_value = NewGameBonusManager.Instance.GetTotalPointsSpent();
				break;
			}
		}
	}
	
	private void UpdateLabel () {
        // Label is optional; without it the value is still recomputed each frame but nothing is
        // drawn.
        if (this.Label) {
            this.Label.text = IntUtils.ToStringInvariant(this.m_value);

			switch (this.DisplayType) {
				case ValueDisplayType.TotalPointsAcculmulated: {
					this.Label.text = IntUtils.ToStringInvariant(this.m_value);
					break;
				}
		        case ValueDisplayType.PointsRemaining: {
		            // Remaining is shown over the total, so 6 left of 10 reads "6/10".
		            this.Label.text = IntUtils.ToStringInvariant(this.m_value) + "/" + GlobalAchievementTracker.GetTotalNewGameBonusPoints();
					break;
				}
				case ValueDisplayType.PointsSpent: {
		            this.Label.text = IntUtils.ToStringInvariant(this.m_value);
					break;
				}
			}
		}
	}
	
	public TMPro.TextMeshPro Label;
	public ValueDisplayType DisplayType;
	private int m_value;
	
	public enum ValueDisplayType {
		TotalPointsAcculmulated,
		PointsRemaining,
		PointsSpent
	}
}
}
