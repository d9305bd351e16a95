/*
 * Shows one friend-prize milestone: its points, prize quantity, reached or not-reached marker and
 * prize icon, taken from a FriendPrize through SetValues.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendPrizeMilestoneBehaviour : MonoBehaviour
{
	/// <summary>
	/// Set in the inspector and exposed read-only through NumOrder.
	/// </summary>
	[SerializeField]
	private int numOrder = 0;

	[SerializeField]
	private Image prizeIcon = null;

	[SerializeField]
	private Text prizeQuantity = null;

	[SerializeField]
	private Text pointsLabel = null;

	[SerializeField]
	private GameObject okSprite = null;

	[SerializeField]
	private GameObject koSprite = null;

	[SerializeField]
	private List<Sprite> rewardSprites = null;

	private int points = 0;
	private int prizeType = 0;
	private int envelopeType = 0;
	private int quantity = 0;
	private bool isChecked = false;

	public int NumOrder { get { return numOrder; } }

	public void SetValues(FriendsPrizesPopupBehaviour.FriendPrize prize, bool isChecked)
	{
		this.isChecked = isChecked;
		points = prize.points;
		prizeType = prize.prizeType;
		quantity = prize.prizeQuantity;
		envelopeType = prize.envelopeType;

		if (envelopeType != -1)
		{
			envelopeType = prize.envelopeType;
		}

		ShowValues(points, isChecked, prizeType, quantity, envelopeType);
	}

	private void ShowValues(int points, bool isChecked, int prizeType, int quantity, int envelopeType)
	{
		pointsLabel.text = points.ToString();

		prizeQuantity.text = quantity.ToString();

		// Exactly one of the two markers is active.
		okSprite.SetActive(isChecked);
		koSprite.SetActive(isChecked == false);

		// envelopeType -1 means a plain prize with a 1-based type, so prizeType 1 picks
		// rewardSprites[0]. Envelope types 0 to 3 map to sprites 3 to 6, so envelope 2 uses
		// rewardSprites[5]. Any other envelope value leaves the current sprite unchanged.
		if (envelopeType == -1)
		{
			prizeIcon.sprite = rewardSprites[prizeType - 1];
		}
		else
		{
			switch (envelopeType)
			{
				case 0:
					prizeIcon.sprite = rewardSprites[3];
					break;

				case 1:
					prizeIcon.sprite = rewardSprites[4];
					break;

				case 2:
					prizeIcon.sprite = rewardSprites[5];
					break;

				case 3:
					prizeIcon.sprite = rewardSprites[6];
					break;
			}
		}
	}
}
