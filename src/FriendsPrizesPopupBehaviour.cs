/*
 * Shows a popup of friend-point prize milestones, the progress bars between them and a countdown
 * to the prize reset. Awake collects the milestone and progress bar components from the children,
 * orders the milestones by NumOrder, and hides the popup. On the first Show, the prize list is
 * built from the cached server data; every call then marks reached milestones, fills the bars and
 * starts a countdown. Milestones and bars are matched to prizes by index, so each array must have
 * one item per prize; otherwise an error is logged and that part is skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FriendsPrizesPopupBehaviour : MonoBehaviour {

    //==================================================================================================
    #region UI
    [SerializeField] private Text friendPointsLabel;
    [SerializeField] private Text remainingTimeLabel;
    #endregion

    //==================================================================================================
    #region Variables
    private List<FriendPrize> prizes;
	private FriendPrizeMilestoneBehaviour[] milestoneList;
	private FriendPrizesProgressItemBehaviour[] progressItemsList;

    /// <summary>
    /// Describes one prize from the cached data: the points needed, the reward type and quantity,
    /// and an envelope type that is -1 when the reward has none.
    /// </summary>
    public class FriendPrize {
		public int points;
		public int prizeType;
		public int prizeQuantity;
		public int envelopeType;

		public FriendPrize(int points, int prizeType, int prizeQuantity, int envelopeType){
			this.points = points;
			this.prizeType = prizeType;
			this.prizeQuantity = prizeQuantity;
			this.envelopeType = envelopeType;
		}
	}
    #endregion

    //==================================================================================================
    #region Monobehavior functions
    private void Awake(){
		var milestoneComponents = this.GetComponentsInChildren<FriendPrizeMilestoneBehaviour>();
		// Milestones are sorted so index i matches the i-th prize, while progress bars keep the
		// order GetComponentsInChildren returns.
		milestoneList = milestoneComponents.OrderBy(element => element.NumOrder).ToArray();
		progressItemsList = this.GetComponentsInChildren<FriendPrizesProgressItemBehaviour>();
		for(int i = 0; i < progressItemsList.Length; i++){
			progressItemsList[i].ResetProgressBar();
		}
        Hide();
	}
    #endregion

    //==================================================================================================
    #region Public functions
    public void Show(int friendPoints, double remainingTime){
        // The list is built once and reused, so later changes to the cache are not read here.
        if (prizes == null){
			CreatePrizesList();
		}

		SetPrizesMilestones(friendPoints);
		SetPrizesProgress(friendPoints);

		friendPointsLabel.text = friendPoints.ToString();

		// The popup is activated before StartCoroutine, because Unity does not start coroutines on
		// an inactive object.
		if(!gameObject.activeInHierarchy) {
			gameObject.SetActive(true);
		}
			
		// Hiding the popup deactivates it, which stops this countdown.
		StartCoroutine(TimeCountDown(remainingTime));
    }

    public void Hide(){
		gameObject.SetActive(false);
	}
    #endregion

    //==================================================================================================
    #region Private functions
    private void CreatePrizesList(){
		prizes = new List<FriendPrize>();
		for(int i = 0; i < CacheBehaviour.Instance.FriendsPrizes.Count; i++){
			// Each entry must be a dictionary holding "prize", which holds "points" and a "reward"
			// dictionary with "quantity", "type" and an optional "envelopeType"; a missing key or
			// a different type throws.
			Dictionary<string, object> friendPrize = (Dictionary<string, object>)CacheBehaviour.Instance.FriendsPrizes[i];	
			Dictionary<string, object> prizeData = (Dictionary<string, object>)friendPrize["prize"];
			int points = Convert.ToInt32(prizeData["points"]);
			Dictionary<string, object> prize = (Dictionary<string, object>)prizeData["reward"];
			int prizeQuantity = Convert.ToInt32(prize["quantity"]);
			int prizeType = Convert.ToInt32(prize["type"]);
			int premiumAcquireAmount = -1;
			if (prize.ContainsKey("envelopeType")){
				premiumAcquireAmount = Convert.ToInt32(prize["envelopeType"]);
			}

			FriendPrize currentPrize = new FriendPrize(points, prizeType, prizeQuantity, premiumAcquireAmount);
			prizes.Add(currentPrize);
		}
	}

	private void SetPrizesMilestones(int friendPoints){
		if (milestoneList.Length == prizes.Count){
			FriendPrizeMilestoneBehaviour currentElement = null;
			FriendPrize currentElementData = null;
			bool currentMileStoneReached;
			for (int i = 0; i < prizes.Count; i++){
				currentElement = milestoneList[i];
				currentElementData = prizes[i];
				// A milestone counts as reached when the points equal or exceed its threshold.
				currentMileStoneReached = friendPoints >= currentElementData.points;
				currentElement.SetValues(currentElementData, currentMileStoneReached);
			}
		} else {
			Debug.LogError("FriendsPrizes master data and milestones info mismatch");
		}
	}

	private void SetPrizesProgress(int friendPoints){
		if (progressItemsList.Length == prizes.Count){
			int progress = 0;
			int index = 0;
			bool finished = false;
			// Walks the prizes in order, filling each bar whose threshold is met, and stops at the
			// first threshold not yet passed; bars after that are left unchanged. A partial bar
			// spans from the previous threshold to its own: with thresholds 10, 25 and 50 and 30
			// points, bars 0 and 1 are filled and bar 2 gets 5 of 25.
			while(index < prizes.Count && !finished){
				progress = friendPoints - prizes[index].points;
				if (progress >= 0){
					progressItemsList[index].SetFullProgressBar();
					index++;
					// Landing exactly on a threshold ends the walk there and leaves the next bar
					// untouched.
					finished = (progress == 0);
				} else {
					finished = true;
					int currentProgress = 0;
					int progressLimit = 0;
					int lastPrizePoints = 0;
					int currentPrizePoints = 0;
					// For the first prize, the segment starts at 0 points.
					if (index > 0){
						lastPrizePoints = prizes[index-1].points;
					}
					currentPrizePoints = prizes[index].points;
					progressLimit = currentPrizePoints - lastPrizePoints;
					currentProgress = friendPoints - lastPrizePoints;
					progressItemsList[index].SetProgressBar(currentProgress, progressLimit);
				}
			}
		} else {
			Debug.LogError("FriendsPrizes master data and progress info mismatch");
		}
	}
    #endregion

    //==================================================================================================
    #region IEnumerator
    private IEnumerator TimeCountDown(double remainingTimeRaw) {
		while (remainingTimeRaw >= 0) {
			// The remaining time is given in milliseconds; 90,061,000 ms is 1 day, 1 hour and 1
			// minute, shown as "01", "01" and "01", each followed by its suffix.
			TimeSpan resetPrizesTimeSpan = TimeSpan.FromMilliseconds(remainingTimeRaw);
			// Only the first character of each localized unit word is used as that unit's suffix.
			var days = Localization.Instance.Get(Convert.ToString("days_key"))[0];
			var hours = Localization.Instance.Get(Convert.ToString("hours_key"))[0];
			var minutes = Localization.Instance.Get(Convert.ToString("minutes_key"))[0];
			string resetPrizesFormatedTime = string.Format("{0:D2}" + days + " {1:D2}" + hours + " {2:D2}" + minutes,
				resetPrizesTimeSpan.Days,
				resetPrizesTimeSpan.Hours,
				resetPrizesTimeSpan.Minutes);
			remainingTimeLabel.text = resetPrizesFormatedTime;

			yield return new WaitForSeconds(1);
			// Counts down 1000 ms per one-second wait; the loop ends once the value drops below
			// zero and the last text stays shown.
			remainingTimeRaw -= 1000;
		}
	}
    #endregion
}
