/*
 * Runs a horizontal carousel made of this object's child transforms. Each step tweens every child
 * by the spacing between the first two children, and each child is scaled by how close it sits to
 * the first child's starting x. Drags and MoveLeft/MoveRight share one guard, so only one step
 * runs at a time. isMoving stays set until every tween reports back through OnMovementComplete,
 * which then updates the highlighted index and raises OnMovementCompleted. Awake must run before
 * SetPosition, because it sets the spacing SetPosition uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;

public class ResizableCarousel : MonoBehaviour, IBeginDragHandler, IDragHandler
{
	#region attributes

	private const float VERTICAL_DRAG_THRESHOLD = 10f;

	/// <summary>
	/// Local x of the first child at Awake; this is the centre slot that scaling measures against.
	/// </summary>
	private float initPositionX = 0f;
	/// <summary>
	/// Zero-based index of the centred child; left steps increment it and right steps decrement it.
	/// </summary>
	private int currentHighlightedIndex;
	private List<Transform> elementsList;
	/// <summary>
	/// Signed step between the first two children; it stays 0 when there are fewer than two
	/// children.
	/// </summary>
	private float xDistance;
	private float zDistance;

	[SerializeField]
	private float minScale = 0.25f;
	private bool isMoving;
	private Carousel_direction_t currentDirection;
	/// <summary>
	/// Count of tweens still running in the current step; the step ends when OnMovementComplete
	/// brings it back to 0.
	/// </summary>
	private int elementsToMove;

	[SerializeField]
	private float movementTime = 0.25f;
	/// <summary>
	/// One argument table shared by all tweens; only the position entry changes per element.
	/// </summary>
	private Hashtable moveOps;
	private Vector3 initMousePosition = Vector3.zero;

	#endregion

	#region events

	/// <summary>
	/// Raised once per finished step, with true when the step went right, toward lower indices.
	/// </summary>
	public event Action<bool> OnMovementCompleted;

	#endregion

	#region MonoBehaviour

	void Awake()
	{
		moveOps = new Hashtable();
		elementsList = new List<Transform>();

		for (int i = 0; i < transform.childCount; i++)
		{
			Transform element = transform.GetChild(i);
			elementsList.Add(element);
		}

		if(elementsList.Count > 1)
		{
			this.initPositionX = elementsList[0].transform.localPosition.x;
			this.xDistance = elementsList[1].localPosition.x - elementsList[0].localPosition.x;
		}
	}

	void Start()
	{
		this.zDistance = Vector3.Distance(transform.position, Camera.main.transform.position);

		// Stadium numbers start at 1, so stadium 3 maps to index 2.
		currentHighlightedIndex = Account.Instance.CurrentStadium - 1;
		isMoving = false;
		currentDirection = Carousel_direction_t.none;
		elementsToMove = 0;

		// iTween calls OnMovementComplete on this object once per finished tween, which is what
		// the counter relies on.
		moveOps["oncompletetarget"] = this.gameObject;
		moveOps["oncomplete"] = "OnMovementComplete";
		moveOps["time"] = movementTime;
		moveOps["easetype"] = iTween.EaseType.linear;

		ScaleElements();
		LoadingPopupBehaviour.Instance.Hide(false);
	}

	void Update()
	{
		// Scales follow positions every frame only while tweens run; otherwise they keep their
		// last values.
		if (isMoving)
		{
			this.ScaleElements();
		}
	}

	#endregion

	#region Handlers

	public void OnBeginDrag(PointerEventData eventData)
	{
		this.initMousePosition = Input.mousePosition;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!this.isMoving)
		{
			float distance = Mathf.Abs(Input.mousePosition.x - this.initMousePosition.x);

			// Any horizontal change starts a step, with no minimum distance. Dragging right brings
			// the previous element to the centre, and the index checks stop at both ends.
			if ((Input.mousePosition.x > this.initMousePosition.x) && (this.currentHighlightedIndex > 0))
			{
				this.currentDirection = Carousel_direction_t.right;
				this.MoveCarousel();
			}
			else if ((Input.mousePosition.x < this.initMousePosition.x) && (this.currentHighlightedIndex < this.elementsList.Count - 1))
			{
				this.currentDirection = Carousel_direction_t.left;
				this.MoveCarousel();
			}

			// Re-anchoring means each further step needs new movement from the latest pointer
			// position.
			this.initMousePosition = Input.mousePosition;
		}
	}

    #endregion

	#region public methods
	/// <summary>
	/// Shifts every child left by position steps so that child number position lands on the centre
	/// slot; for example, position 2 with a spacing of 3 moves each child by -6 in x.
	/// </summary>
	public void SetPosition(int position)
	{
		float distance = position * this.xDistance;
		Vector3 v = new Vector3(distance, 0f, 0f);

		for (int i = 0; i < elementsList.Count; ++i)
		{
			elementsList[i].transform.localPosition -= v;
		}
	}

	public void MoveRight()
	{
		if(!this.isMoving && this.currentHighlightedIndex > 0)
		{
			this.currentDirection = Carousel_direction_t.right;
			this.MoveCarousel();
		}
	}

	public void MoveLeft()
	{
		if(!this.isMoving && this.currentHighlightedIndex < this.elementsList.Count - 1)
		{
			this.currentDirection = Carousel_direction_t.left;
			this.MoveCarousel();
		}
	}
	#endregion

	#region private methods

	/// <summary>
	/// Scale falls linearly from its maximum at the centre to its minimum one step away. With
	/// minScale 0.25, the centred child gets 0.5, a child half a step off gets 0.375, and any child
	/// farther than a step gets 0.25.
	/// </summary>
	private void ScaleElements()
	{
		for (int i = 0; i < elementsList.Count; ++i)
		{
			float distance = Mathf.Abs(elementsList[i].transform.localPosition.x - this.initPositionX);

			// interpolate normalized value
			float normalized_value = Mathf.InverseLerp(this.xDistance, 0, distance);

			//transform the normalized value into the real scale
			normalized_value = this.CalculateScaleFactor(normalized_value);

			Vector3 sc = normalized_value * Vector3.one;
			elementsList[i].localScale = sc;
		}
	}

	private void MoveCarousel()
	{
		for (int i = 0; i < elementsList.Count; ++i)
		{
			MoveElement(elementsList[i]);
		}
		// Set after all tweens have started; the counter from MoveElement decides when it clears.
		this.isMoving = true;
	}

	private void MoveElement(Transform elementToMove)
	{
		elementsToMove++;
		Vector3 localPos = elementToMove.transform.localPosition;

		// manejar el movimiento en un solo eje
		localPos +=  currentDirection == Carousel_direction_t.left ? new Vector3(-this.xDistance, 0f, 0f) : new Vector3(this.xDistance, 0f, 0f);
        // iTween's position target is taken in world space here, so the shifted local position is
        // converted through this transform.
        localPos = transform.TransformPoint(localPos);

		this.moveOps["position"] = localPos;
		iTween.MoveTo(elementToMove.gameObject, moveOps);
	}

	private void OnMovementComplete()
	{
		elementsToMove--;

		if (elementsToMove == 0)
		{
			this.isMoving = false;

			// Captured here because the direction is reset at the end of this block.
			bool lastMovement = this.currentDirection == Carousel_direction_t.right;

			if (this.currentDirection == Carousel_direction_t.left)
			{
				this.currentHighlightedIndex++;
			}
			else if (this.currentDirection == Carousel_direction_t.right)
			{
				this.currentHighlightedIndex--;
			}

			if (this.OnMovementCompleted != null)
			{
				this.OnMovementCompleted(lastMovement);
			}

			this.currentDirection = Carousel_direction_t.none;
		}
	}

	/// <summary>
	/// Maps the 0..1 closeness onto minScale..2*minScale.
	/// </summary>
	private float CalculateScaleFactor(float value)
	{
		return this.minScale * value + this.minScale;
	}

	#endregion

	#region enums

	enum Carousel_direction_t
	{
		none,
		right,
		left
	}

	#endregion
}
