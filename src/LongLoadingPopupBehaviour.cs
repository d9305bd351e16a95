/*
 * Shows a loading popup with a randomly picked, localized lore line and date, and keeps it on
 * screen for at least minShowTime seconds. Show starts a timer that Update advances each frame.
 * Hide waits out whatever is left of minShowTime in a coroutine, then runs the callback given to
 * Show and deactivates the object. HideInmediate skips both the wait and the callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class LongLoadingPopupBehaviour : MonoBehaviour {

	[SerializeField] Text loreLabel;
	[SerializeField] Text dateLabel;
	[SerializeField] float minShowTime;

	const string DATE_KEY_PREFIX = "loading_date_";
	const string LORE_KEY_PREFIX = "loading_lore_";

	List<int> commentsNumbers;

	float timeCounter;
	bool countStarted;
	Action onLoadFinish;
	bool isActive;

	void Awake() {
		HideInmediate();
	}

	void Update() {
		if (countStarted) {
			timeCounter += Time.deltaTime;
		}
	}

	/// <summary>
	/// Each cached entry is converted to an int holding the number of lore lines in the group at
	/// that index; ShowText loads these on first use.
	/// </summary>
	void LoadInfo () {
		commentsNumbers = new List<int>();

		List<object> messagesObjects = CacheBehaviour.Instance.LoadMessagesObjList;
		for (int i=0;i<messagesObjects.Count;i++)
		{
			int numEntries = Convert.ToInt32(messagesObjects[i]);
			commentsNumbers.Add(numEntries);
		}
	}

	public bool IsActive {
		get {
			return isActive;
		}
		set {
			isActive = value;
		}
	}

	public void Show(Action onLoadFinish = null) {
		isActive = true;
		ShowText();
		gameObject.SetActive(true);
		countStarted = true;
		timeCounter = 0;
		this.onLoadFinish = onLoadFinish;
	}

	public void Hide() {
        // The coroutine needs an active object, so an inactive popup ignores Hide.
        if (gameObject.activeInHierarchy) {
		    StartCoroutine(WaitRemainingTime(()=>
		    {
			    countStarted = false;
                isActive = false;
                if (onLoadFinish != null) {
				    onLoadFinish();
			    }
			    gameObject.SetActive(false);
            }));	
        }	
	}

	public void HideInmediate() {
		isActive = false;
		gameObject.SetActive(false);
		countStarted = false;
    }

	void ShowText() {
		if (commentsNumbers == null)
		{
			LoadInfo();
		}

		int randomComment = UnityEngine.Random.Range(0, commentsNumbers.Count);
		int randomNum = UnityEngine.Random.Range(0, commentsNumbers[randomComment]);

		string dateKey = DATE_KEY_PREFIX+randomComment;
		string commentKey = LORE_KEY_PREFIX+randomComment+"_"+randomNum;

		loreLabel.text = Localization.Instance.Get(commentKey);		
		dateLabel.text =  Localization.Instance.Get(dateKey, Localization.StringModifier.TO_UPPER);
	}

	IEnumerator WaitRemainingTime(Action onDone) {
		// With minShowTime 2 and 0.5 seconds already shown, the wait is 1.5 seconds; once the
		// popup has been up longer than minShowTime, the wait is 0.
		float remainingTime = minShowTime - timeCounter;
		float waitingTime = remainingTime >0? remainingTime : 0;
		yield return new WaitForSeconds(waitingTime);
		if (onDone != null) {
			onDone();
		} else {
			HideInmediate();
		}		
 	}
}
