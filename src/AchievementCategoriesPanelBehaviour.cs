/*
 * Shows a panel with achievement progress as obtained over total, the account's achievement points
 * and the icon of the latest achievement. The total and the achievement data come from the cache
 * singleton and the points from the account singleton. Hide only deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementCategoriesPanelBehaviour : MonoBehaviour {

	//--------------------------------------
	// Inspector Variables
	//--------------------------------------

	[SerializeField]
	private Text progressLabel;

	[SerializeField]
	private Text pointsLabel;

	[SerializeField]
	private AchievementIconBehaviour lastAchievement;

	//--------------------------------------
	// Public Methods
	//--------------------------------------

	/// <summary>
	/// Show the specified progress and lastAchievementObtained
	/// </summary>
	/// <param name="progress">Progress.</param>
	/// <param name="lastAchievementId">Last achievement identifier.</param>
	public void Show(int progress, string lastAchievementId)
	{
		gameObject.SetActive (true);
		// For example, progress 7 with 20 total achievements shows "7/20".
		progressLabel.text = progress + "/" + CacheBehaviour.Instance.TotalAchievementsNum;
		pointsLabel.text = Account.Instance.Achievements.ToString ();

		// A null or empty id hides the icon slot instead of looking up an achievement.
		if (!string.IsNullOrEmpty (lastAchievementId)) {
			Achievement lastAchievement = CacheBehaviour.Instance.GetAchievement (lastAchievementId);
			string iconImage = lastAchievement.Icon;

			// The local variable shadows the field, so "this." is needed to reach the icon
			// behaviour.
			this.lastAchievement.Show (true, iconImage, -1);
		} else {
			this.lastAchievement.Hide();
		}
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive (false);
	}
}
