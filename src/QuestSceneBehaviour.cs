/*
 * Runs the quest screen. In Awake it collects the QuestInfoBehaviour children; in Start it
 * requests the quests. The response fills the children in order and shows either the quest panel
 * or the empty panel. A countdown coroutine shows the time until reset and requests the quests
 * again when it runs out. When a child reports its quest achieved, it is dropped from questsList.
 * Once the list is empty, the empty panel is shown and the menu's quest alerts are cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class QuestSceneBehaviour : MonoBehaviour 
{
	#region Editor Fields
	[SerializeField] private GameObject questPanel;
	[SerializeField] private GameObject noQuestPanel;
	[SerializeField] private Text resetTimeLabel;
	[SerializeField] private MenusButtonBehaviour menusButton;
	#endregion

	#region Non-Editor Fields
	private List<QuestInfoBehaviour> questsList;
	private string questsTimeCountdownText;
	private double questsTimeRemaining;
	private TimeSpan timeSpan;
	#endregion

	#region Monobehaviour implementation
	void Awake()
	{
		questsList = new List<QuestInfoBehaviour>
			(GetComponentsInChildren<QuestInfoBehaviour>());
		
		foreach(QuestInfoBehaviour quest in questsList)
		{
			quest.OnQuestAchieved += OnQuestAchieved;
			quest.Hide();
		}
		resetTimeLabel.text = string.Empty;
		questPanel.SetActive(false);
		noQuestPanel.SetActive(false);
	}

	void Start () 
	{
		BackendRequests.GetQuests(OnGetQuestsDone);
	}

	void OnDestroy()
	{
		for (int i = 0; i < questsList.Count; i++) 
		{
			questsList[i].OnQuestAchieved -= OnQuestAchieved;
		}
	}
	#endregion
	#region Event handlers
	private void OnGetQuestsDone(bool ok, object result)
	{
		LoadingPopupBehaviour.Instance.Hide(false);
		if(ok)
		{
			Dictionary<string, object> getQuestsDataJSON = 
				(Dictionary<string,object>)result;

			// "finish" is read as the milliseconds remaining, which QuestsCountdown then counts
			// down.
			questsTimeRemaining = Convert.ToSingle(getQuestsDataJSON["finish"]);

			List<object> questsList = (List<object>)getQuestsDataJSON["quests"];
			
			if(questsList.Count > 0)
			{
				// The loop stops at the shorter list. Extra quests from the server get no widget,
				// and extra widgets stay hidden from Awake.
				for (int i = 0; i < questsList.Count && i < this.questsList.Count; i++) 
				{
					Dictionary<string, object> questInfoRaw = 
						(Dictionary<string,object>)questsList[i];
					QuestInfo questInfo = new QuestInfo(questInfoRaw);
					this.questsList[i].Init(questInfo);
				}
				questPanel.SetActive(true);
			}
			else
			{
				noQuestPanel.SetActive(true);
			}
			StartCoroutine(QuestsCountdown());
		}
		else
		{
			Dictionary<string, object> error = result as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError(0, error);
		}
	}

	private void OnQuestAchieved(string questId)
	{
		for (int i = 0; i < questsList.Count; i++) 
		{
			QuestInfoBehaviour quest = questsList[i];
			bool found = false;
			if(quest.Id.Equals(questId))
			{
				found = true;
				// The loop exits right after the removal, so the shifted indices are never read.
				questsList.Remove(quest);
			}

			if(found)
			{
				break;
			}
		}

		if(questsList.Count == 0)
		{
			questPanel.SetActive(false);
			noQuestPanel.SetActive(true);
			menusButton.ClearQuestsAlerts();
		}
		menusButton.RefreshAlerts();
	}
	#endregion
	#region Private methods
	private IEnumerator QuestsCountdown()
	{
		while(questsTimeRemaining > 0)
		{
			// For example, 3,725,000 ms shows as 01:02:05, and each tick subtracts 1000 ms. Hours
			// above 23 wrap around because only timeSpan.Hours is shown.
			timeSpan = TimeSpan.FromMilliseconds(questsTimeRemaining);
			questsTimeCountdownText = string.Format("{0:D2}:{1:D2}:{2:D2}",
			                                        timeSpan.Hours,
			                                        timeSpan.Minutes,
			                                        timeSpan.Seconds);
			resetTimeLabel.text = questsTimeCountdownText;
			yield return new WaitForSeconds(1);
			questsTimeRemaining -= 1000F;
		}
		// When the time runs out, the new request calls OnGetQuestsDone again, which
		// re-initializes the widgets and starts a new countdown.
		BackendRequests.GetQuests(OnGetQuestsDone);
	}
	#endregion
}
