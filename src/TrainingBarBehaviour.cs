/*
 * Shows one training attribute as a bar of segments, each ending at a milestone. The player moves
 * points between this bar and the pool held by a TrainingsCompBehaviour. Holding the increase or
 * decrease button repeats a 5-point step on a timer. Clicking a milestone jumps to that
 * milestone's total, as far as the pool allows. Each transfer changes the pool's RemaniningPoints
 * by exactly the amount the bar gains or loses, and FillBar supplies the pool reference that
 * editing relies on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TrainingBarBehaviour : MonoBehaviour {
	#region constants
	private const int DELTA_STEP = 5;

	/// <summary>
	/// Upper bound for one bar. Start splits it evenly across the milestones.
	/// </summary>
	private const int MAX_TRAINING_POINTS = 300;
	#endregion

	#region structs and enums
	#endregion

	#region public fields
	#endregion

	#region serialized protected and private fields
	[SerializeField]
	private List<Image> milestoneGlowList;
	
	[SerializeField]
	private List<Image> barFillingList;
	
	/// <summary>
	/// Holds one more icon than there are glow images. Entry 0 belongs to the starting description,
	/// and entry i+1 is tinted when segment i is full.
	/// </summary>
	[SerializeField]
	private List<Image> milestoneIcon;
	
	[SerializeField]
	private List<string> milestoneDescriptionsList;

	[SerializeField]
	private List<string> milestoneTitleList;
	
	[SerializeField]
	private Color barColor;

	[SerializeField]
	private float barIncrementDeltaTime = 0.1f;
	
	[SerializeField]
	private Text pointsLabel;
	
	[SerializeField]
	private Text titleLabel;
	
	[SerializeField]
	private Text descriptionLabel;

	[SerializeField]
	private Image descriptionIcon;
	
	[SerializeField]
	private Text descriptionPointsLabel;
	#endregion

	#region non-serialized protected and private fields
	private int currentPoints;
	private int pointsPerSegment;
	private int currentSegment;

	private TrainingsCompBehaviour myTrainigCompBehaviour;
	private bool increaseButtonPressed;
	private bool decreaseButtonPressed;
	private bool editable;

	/// <summary>
	/// Shared by both buttons. It only guards StopCoroutine, which stops the coroutine by the name
	/// it was started with.
	/// </summary>
	bool coroutineStarted;
	#endregion

	#region public properties
	public int CurrentPoints {
		get{ return currentPoints; }
	}

	public bool HasPointsAsigned{
		get{ return currentPoints > 0; }
	}
	#endregion

	#region MonoBehaviour methods
	/// <summary>
	/// Resets every segment to empty, then computes pointsPerSegment. With 4 milestones that is 300
	/// / 4 = 75, using integer division.
	/// </summary>
	void Start() {
		for(int i = 0; i < milestoneGlowList.Count; i++) {
			milestoneGlowList[i].enabled = false;
			milestoneIcon[i + 1].color = Color.white;
		}
		
		for(int i = 0; i < barFillingList.Count; i++) {
			barFillingList[i].fillAmount = 0;
		}
		
		currentSegment = 0;
		currentPoints = 0;

		pointsPerSegment = MAX_TRAINING_POINTS / milestoneGlowList.Count;
		pointsLabel.text = currentPoints.ToString();
		SetDescription(0);
	}
	#endregion

	#region public methods
	public void FillBar(int points, 
	                    bool editable,
	                    TrainingsCompBehaviour myTrainigCompBehaviour) {
		this.myTrainigCompBehaviour = myTrainigCompBehaviour;
		// update current values
		currentPoints = points;
		// With 75 per segment, 160 points gives currentSegment 2 and 10 points left over. Segments
		// 0 and 1 fill completely, and segment 2 fills to 10/75, about 0.13.
		currentSegment = currentPoints / pointsPerSegment;
		int currentPointsInSegment = currentPoints % pointsPerSegment;
		
		// fill all those that are fully completed
		for(int i = 0; i < currentSegment; i++) {
			FillCompleteSegment(i);
		}
		
		// update visuals
		pointsLabel.text = currentPoints.ToString();

		// fill the last one if it is not the last one
		if(currentSegment < barFillingList.Count) {
			float amount = Mathf.InverseLerp(0, 
			                                 pointsPerSegment, 
			                                 currentPointsInSegment);
			barFillingList[currentSegment].fillAmount = amount;
		}

		this.editable = editable;
	}

	/// <summary>
	/// Empties every segment and makes the bar editable again, but leaves the shared pool alone.
	/// The caller restores the pool itself.
	/// </summary>
	public void ResetBar() {
		currentPoints = 0;
		currentSegment = 0;

		for(int i = 0; i < barFillingList.Count; i++) {
			EmptyCompleteSegment(i);
		}

		pointsLabel.text = currentPoints.ToString();
		editable = true;
	}

	// increase button
	public void OnIncreaseButtonDown() {
		if(editable) {
			coroutineStarted = true;
			StartCoroutine ("OnIncreaseButtonPressed");
		}
	}
	
	public void OnIncreaseButtonUp() {
		if(coroutineStarted) {
			StopCoroutine ("OnIncreaseButtonPressed");
			coroutineStarted = false;
		}
	}
	
	/// <summary>
	/// Leaving the button stops the repeat just as releasing it does, so dragging off the button
	/// cannot leave it running.
	/// </summary>
	public void OnIncreaseButtonLeft() {
		if(coroutineStarted) {
			StopCoroutine ("OnIncreaseButtonPressed");
			coroutineStarted = false;
		}
	}
	
	// decrease button
	public void OnDecreaseButtonDown() {
		if(editable) {
			coroutineStarted = true;
			StartCoroutine ("OnDecreaseButtonPressed");
		}
	}
	
	public void OnDecreaseButtonUp() {
		if(coroutineStarted) {
			StopCoroutine ("OnDecreaseButtonPressed");
			coroutineStarted = false;
		}
	}
	
	public void OnDecreaseButtonLeft() {
		if(coroutineStarted) {
			StopCoroutine ("OnDecreaseButtonPressed");
			coroutineStarted = false;
		}
	}
	
	/// <summary>
	/// The clicked object must carry an IdentifiableButtonBehaviour whose ButtonId is the milestone
	/// index. The description updates even when the bar is locked.
	/// </summary>
	public void OnMilestoneClick(BaseEventData data) {
		GameObject obj = data.selectedObject;
		IdentifiableButtonBehaviour button = obj.GetComponent<IdentifiableButtonBehaviour>();
		int index = button.ButtonId;
		
		SetDescription(index);
		
		if(editable) {
			// points correspond with the clicked milestone
			int newPoints = pointsPerSegment * index;
			// The most this bar can hold is its own points plus what is left in the pool.
			int availablePoints = myTrainigCompBehaviour.RemaniningPoints + currentPoints;
			int newCompleteSegments = 0;
			
			// from the edition
			if(currentPoints < newPoints) {
				// Raising the bar, with the target capped by the available points. Example: 75 per
				// segment, 60 current points, 100 in the pool, milestone 3 clicked. The target 225
				// is capped to 160, segments 0 and 1 fill, segment 2 fills to 10/75, and the pool
				// drops by 100 to 0.
				int newCurPointsPlusSegment = availablePoints >= newPoints ? newPoints : availablePoints;
				int newCurSegment = newCurPointsPlusSegment / pointsPerSegment;
				int newCurPointsInSegment = newCurPointsPlusSegment % pointsPerSegment;
				
				// fill all those that are fully completed
				for(int i = 0; i < newCurSegment; i++) {
					FillCompleteSegment(i);
					newCompleteSegments++;
				}
				
				// fill the last one if it is not the last one
				if(newCompleteSegments < barFillingList.Count) {
					float amount = Mathf.InverseLerp(0,
					                                 pointsPerSegment, 
					                                 newCurPointsInSegment);
					barFillingList[newCompleteSegments].fillAmount = amount;
				}
				
				// set values
				myTrainigCompBehaviour.RemaniningPoints -= (newCurPointsPlusSegment - currentPoints);
				currentPoints = newCurPointsPlusSegment;
			} 
			// update values from substraction
			else if(currentPoints > newPoints) {
				// Lowering the bar: every segment from the clicked index onward is emptied, and
				// the bar lands exactly on that milestone. From 160, clicking milestone 1 sets 75
				// points and returns 85 to the pool.
				int diff = currentPoints - newPoints;
				
				// empty all those non Complete
				for(int i = index; i < barFillingList.Count; i++) {
					EmptyCompleteSegment(i);
				}
				
				// set values
				newCompleteSegments = index;
				currentPoints = index * pointsPerSegment;
				myTrainigCompBehaviour.RemaniningPoints += diff;
			}
			currentSegment = newCompleteSegments;
			
			// update visuals
			pointsLabel.text = currentPoints.ToString();
		}
	}

	public void DisableEdit() {
		editable = false;
	}
	#endregion

	#region private and protected methods
	private IEnumerator OnIncreaseButtonPressed() {
		while(true) {
			IncreaseBar();
			yield return new WaitForSeconds(barIncrementDeltaTime);
		}
	}
	
	private IEnumerator OnDecreaseButtonPressed() {
		while(true) {
			DecreaseBar();
			yield return new WaitForSeconds(barIncrementDeltaTime);
		}
	}
	
	private void SetDescription(int index) {
		titleLabel.text = Localization.Instance.Get(milestoneTitleList[index]);
		descriptionLabel.text = Localization.Instance.Get(milestoneDescriptionsList[index]);
		descriptionIcon.sprite = milestoneIcon[index].sprite;
		descriptionIcon.color = barColor;

		if(index > 0) {
			descriptionPointsLabel.enabled = true;
			int points = index * pointsPerSegment;
			descriptionPointsLabel.text = points.ToString() + "/" + MAX_TRAINING_POINTS.ToString();
		} 
		else {
			descriptionPointsLabel.enabled = false;
		}
	}
	
	private void IncreaseBar() {
		// A step happens only when the pool has at least 5 points and the bar would stay at or
		// below 300.
		bool availablePoints = myTrainigCompBehaviour.RemaniningPoints >= DELTA_STEP;
		bool notMoreThanMax = currentPoints + DELTA_STEP <= MAX_TRAINING_POINTS;
		
		if(availablePoints && notMoreThanMax) {
			// update values
			currentPoints += DELTA_STEP;
			int newCurSegment = currentPoints / pointsPerSegment;
			// new segment, let's fill the old one
			if(currentSegment < newCurSegment) {
				FillCompleteSegment(currentSegment);
			} 
			// last segment is not complete, let's fill the percentage
			else {
				int newCurPointsInSegment = currentPoints % pointsPerSegment;
				float amount = Mathf.InverseLerp(0, 
				                                 pointsPerSegment, 
				                                 newCurPointsInSegment);
				barFillingList[currentSegment].fillAmount = amount;
			}

			myTrainigCompBehaviour.RemaniningPoints -= DELTA_STEP;
			
			// update visuals
			pointsLabel.text = currentPoints.ToString();
			currentSegment = newCurSegment;
		}
	}
	
	private void DecreaseBar() {
		// Stops at zero. Each step returns 5 points to the pool.
		if(currentPoints - DELTA_STEP >= 0) {
			// update values
			currentPoints -= DELTA_STEP;
			int newCurSegment = currentPoints / pointsPerSegment;
			// back to the previous segment, let's turn off its milestone
			if(currentSegment > newCurSegment) {
				milestoneGlowList[newCurSegment].enabled = false;
				milestoneIcon[newCurSegment + 1].color = Color.white;
			} 
			// last segment is not complete, let's fill the percentage
			else {
				int newCurPointsInSegment = currentPoints % pointsPerSegment;
				float amount = Mathf.InverseLerp(0, 
				                                 pointsPerSegment, 
				                                 newCurPointsInSegment);
				barFillingList[currentSegment].fillAmount = amount;
			}

			myTrainigCompBehaviour.RemaniningPoints += DELTA_STEP;
			
			// update visuals
			pointsLabel.text = currentPoints.ToString();
			currentSegment = newCurSegment;
		}
	}
	
	/// <summary>
	/// Fill and empty always change the fill image, the glow and icon segment+1 together.
	/// </summary>
	private void FillCompleteSegment(int segment) {
		barFillingList[segment].fillAmount = 1;
		milestoneGlowList[segment].enabled = true;
		milestoneIcon[segment + 1].color = barColor;
	}
	
	private void EmptyCompleteSegment(int segment) {
		barFillingList[segment].fillAmount = 0;
		milestoneGlowList[segment].enabled = false;
		milestoneIcon[segment + 1].color = Color.white;
	}
	#endregion
}
