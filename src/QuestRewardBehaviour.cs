/*
 * Shows a reward by activating the object whose index equals the reward type's enum value and
 * writing the quantity into the label. ShowReward leaves other icons on, so Hide, which turns them
 * all off, must run before the object is reused.
 */
using UnityEngine;
using System.Collections.Generic;
using static Crest;
using UnityEngine.UI;

public class QuestRewardBehaviour : MonoBehaviour
{
	#region Editor fields
	[SerializeField] private List<GameObject> rewardsList;
	[SerializeField] private Text amountLabel;
	#endregion
	#region Public Methods
	public void ShowReward(Reward reward)
	{
		int rewardType = (int)reward.Type;
		rewardsList[rewardType].SetActive(true);
		amountLabel.text = reward.Quantity.ToString();
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		for(int i = 0; i<rewardsList.Count; i++)
		{
			rewardsList[i].SetActive(false);
		}
		gameObject.SetActive(false);
	}
	#endregion
}
