using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the level-ups of a reply and shows them one after another in LevelUpPopupBehaviour: the
/// next one opens once the popup's Accept has marked the current one processed.
/// </summary>
public class LevelUpQueueBehaviour : MonoBehaviour {

	// Time left to the popup's accept animation before the next level-up shows.
	[SerializeField] private float levelUpYieldTime = 0.5f;

	private static LevelUpQueueBehaviour mInstance;

	public static LevelUpQueueBehaviour Instance {
		get { return mInstance; }
	}

	private Queue<LevelUp> mLevelUps = new Queue<LevelUp>();
	private Coroutine mProcessing;

	public bool IsProcessingLevelUp { get; set; }

	void Awake() {
		if (mInstance == null) {
			mInstance = this;
		} else {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Queues the level-up rows of a reply; with show they are shown right away, one at a time.
	/// </summary>
	public void GetLevelUps(List<object> levelUps, bool show) {
		for (int i = 0; i < levelUps.Count; i++) {
			mLevelUps.Enqueue(new LevelUp((Dictionary<string, object>)levelUps[i]));
		}
		if (show && mProcessing == null) {
			mProcessing = StartCoroutine(ProcessLevelUps());
		}
	}

	public void LevelUpProcessed() {
		if (mLevelUps.Count > 0) {
			mLevelUps.Dequeue();
		}
	}

	public void Stop() {
		if (mProcessing != null) {
			StopCoroutine(mProcessing);
			mProcessing = null;
		}
		mLevelUps.Clear();
		IsProcessingLevelUp = false;
	}

	private IEnumerator ProcessLevelUps() {
		while (mLevelUps.Count > 0) {
			IsProcessingLevelUp = true;
			LevelUpPopupBehaviour.Instance.Show(mLevelUps.Peek());
			while (IsProcessingLevelUp) {
				yield return null;
			}
			yield return new WaitForSeconds(levelUpYieldTime);
			LevelUpPopupBehaviour.Instance.Hide();
		}
		mProcessing = null;
	}
}
