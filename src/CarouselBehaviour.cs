/*
 * Runs an endless slide show over the active children of a serialized grid by sliding the grid
 * sideways, so that each child takes the place where the previous one stood. Start records the
 * children, adds a copy of the first child at the end and a copy of the last child at the front,
 * moves to the first real child and starts a repeating timer. Every move shifts the grid by the x
 * distance between the current child and the next one, whether it comes from the timer, a button
 * or a drag. When a move lands on either copy, the grid jumps to the matching real child. A toggle
 * group shows which real child is on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Carousel Gets a list of images and does a slide show of them.
/// </summary>
public class CarouselBehaviour : MonoBehaviour
{
	// PROPERTIES

	[SerializeField]
	private RectTransform grid;

	[SerializeField]
	private ToggleGroupBehaviour toggles;

	/// <summary>
	/// Children in display order, including the front and back copies once Start has added them.
	/// mCurrentObject indexes this list.
	/// </summary>
	readonly List<RectTransform> mObjects = new List<RectTransform>();
	private int mCurrentObject;
	/// <summary>
	/// Set while a move runs, so timer, button and drag requests are ignored until OnMoveComplete
	/// clears it.
	/// </summary>
	private bool mIsMoving;

	[SerializeField]
	private float showTime = 2f;

	[SerializeField]
	private float changeTime = 1f;

	[SerializeField]
	private float dragThreshold = 20;

	//
	// FUNCTIONS
	//

	private IEnumerator Start()
	{
		RectTransform firstObject = null;
		RectTransform lastObject = null;

		foreach (RectTransform child in grid)
		{
			if(child.gameObject.activeSelf)
			{
				if(firstObject == null)
				{
					firstObject = child;
				}

				lastObject = child;
				mObjects.Add(child);

				toggles.AddToggle();
			}
		}

		// With one or no active child there is nothing to cycle, so no copies are made and no
		// timer starts.
		if (mObjects.Count > 1)
		{
			if(firstObject != null)
			{
				GameObject clon = Clone(firstObject.gameObject);
				mObjects.Add(clon.GetComponent<RectTransform>());
			}

			if(lastObject != null)
			{
				// The copy of the last child goes to sibling index 0 and list index 0, so the
				// layout shows it before the first real child.
				GameObject clon = Clone(lastObject.gameObject);
				RectTransform rect = clon.GetComponent<RectTransform>();
				rect.SetSiblingIndex(0);
				mObjects.Insert(0, rect);
			}


			// Waits one frame so the layout can place the copies; otherwise the position reads in
			// Move would see old x values.
			yield return null;

			// Goes from index 0 to 1 without animation, lining up the first real child.
			Move(Direction.RIGHT, true);

			float totalTime = showTime + changeTime;
			if(mObjects.Count>1)
			{
				// The first automatic step comes after showTime seconds, then one every showTime +
				// changeTime. With 2 and 1 the steps come at 2 s, 5 s and 8 s.
				InvokeRepeating("MoveAuto", showTime, totalTime);
			}
		}
	}

	/// <summary>
	/// A drag to the left beyond dragThreshold in one event shows the next child, and a drag to the
	/// right shows the previous one. The index checks keep the move inside the list.
	/// </summary>
	public void OnDrag(BaseEventData data)
	{
		PointerEventData pointerData = data as PointerEventData;

		if(pointerData != null && !mIsMoving && pointerData.dragging)
		{
			if (pointerData.delta.x < -dragThreshold && mCurrentObject < mObjects.Count - 1)
			{
				Move(Direction.RIGHT);
			}
			else if (pointerData.delta.x > dragThreshold && mCurrentObject > 0)
			{
				Move(Direction.LEFT);
			}
		}

		// Each interaction restarts the timer, so an automatic step never comes right after a
		// manual one.
		CancelInvoke("MoveAuto");
		float totalTime = showTime + changeTime;
		InvokeRepeating("MoveAuto", showTime, totalTime);
	}

	public void OnNextButtonClicked()
	{
		if(!mIsMoving)
		{
			Move(Direction.RIGHT);
		}

		CancelInvoke("MoveAuto");
		float totalTime = showTime + changeTime;
		InvokeRepeating("MoveAuto", showTime, totalTime);
	}

	public void OnPreviousButtonClicked()
	{
		if(!mIsMoving)
		{
			Move(Direction.LEFT);
		}

		CancelInvoke("MoveAuto");
		float totalTime = showTime + changeTime;
		InvokeRepeating("MoveAuto", showTime, totalTime);
	}

	void MoveAuto()
	{
		if(!mIsMoving)
		{
			Move(Direction.RIGHT);
		}
	}

	private enum Direction { LEFT = 0, RIGHT = 1}

	/// <summary>
	/// Shifts the grid so the target child takes the x position the current child had. If the
	/// current child is at x 400 and the next at 1200, transAmount is -800 and the grid moves 800
	/// to the left. With inmediate, OnMoveComplete runs in the same call; otherwise iTween animates
	/// the move over changeTime and then calls OnMoveComplete on this object.
	/// </summary>
	void Move(Direction direction, bool inmediate = false)
	{
		if(mObjects.Count > 1)
		{
			mIsMoving = true;

			// This position must be read before the index changes, because it is the spot the next
			// child has to take.
			float currentPos = mObjects[mCurrentObject].position.x;

			//update value
			mCurrentObject = (direction == Direction.LEFT) ? mCurrentObject - 1 : mCurrentObject + 1 ;

			float transAmount = currentPos - mObjects[mCurrentObject].position.x;
			Vector3 newPos = new Vector3(grid.position.x+transAmount, grid.position.y, grid.position.z);

			if(inmediate)
			{
				SetActiveToggle();
				MoveInmediate(newPos,()=>{OnMoveComplete();});
			}
			else
			{
				SetActiveToggle();
				iTween.MoveTo(grid.gameObject, iTween.Hash("x", newPos.x, "time", changeTime, "oncompletetarget", gameObject, "oncomplete", "OnMoveComplete", "easetype", iTween.EaseType.linear));
			}
		}
	}

	void MoveInmediate(Vector3 newPos, System.Action onDone)
	{
		grid.position = newPos;
		if (onDone != null)
		{
			onDone();
		}
	}

	void OnMoveComplete()
	{
		RepositionCarousel();
		mIsMoving = false;
	}

	/// <summary>
	/// When a move lands on a copy, the grid jumps to the real child it duplicates. Index 0 goes to
	/// Count-2 and Count-1 goes to 1, with no animation, so the picture stays the same. With 3 real
	/// children Count is 5, so index 4 becomes 1 and index 0 becomes 3.
	/// </summary>
	void RepositionCarousel()
	{
		if (mCurrentObject == 0 || mCurrentObject == mObjects.Count - 1)
		{
			float currentPos = mObjects[mCurrentObject].position.x;

			//Update value
			if (mCurrentObject == 0)
			{
				mCurrentObject = mObjects.Count - 2;
			}
			else if (mCurrentObject == mObjects.Count - 1)
			{
				mCurrentObject = 1;
			}

			float transAmount = currentPos - mObjects[mCurrentObject].position.x;
			Vector3 newPos = new Vector3(grid.position.x + transAmount, grid.position.y, grid.position.z);

			grid.position = newPos;
		}
	}

	/// <summary>
	/// Maps a list index to a toggle by skipping the front copy. Index i selects toggle i-1, and
	/// each copy selects the toggle of the child it duplicates. With Count 5, index 0 selects
	/// toggle 2 and index 4 selects toggle 0.
	/// </summary>
	void SetActiveToggle()
	{
		int newSelected;
		if (mCurrentObject == 0)
		{
			newSelected = mObjects.Count - 3;
		}
		else if(mCurrentObject == mObjects.Count - 1)
		{
			newSelected = 0;
		}
		else
		{
			newSelected = mCurrentObject - 1;
		}

		toggles.ActivateToggle(newSelected);

	}

	/// <summary>
	/// Copies the object under the grid with local position zero and local scale one. The copy gets
	/// no toggle.
	/// </summary>
	GameObject Clone(GameObject gameObject)
	{
		var clon = Instantiate(gameObject);

		if(clon != null)
		{
			clon.transform.SetParent(grid);
			clon.transform.localPosition = Vector3.zero;
			clon.transform.localScale = Vector3.one;
		}

		return clon;
	}

}
