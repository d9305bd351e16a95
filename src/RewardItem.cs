/*
 * Fills one reward slot of the "Reward" prefab. SetReward picks the sprite serialized for the
 * reward's kind and writes its current Quantity, not MaxQuantity, after an "x".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward of the "Reward" prefab: the icon of its kind and its amount.
/// </summary>
public class RewardItem : MonoBehaviour {
	[SerializeField] private Image icon;
	[SerializeField] private Text amountLabel;

	[SerializeField] private Sprite creditsSprite;
	[SerializeField] private Sprite energyDrinksSprite;
	[SerializeField] private Sprite ticketsSprite;
	[SerializeField] private Sprite cardCreditsSprite;
	[SerializeField] private Sprite envelopeBasicSprite;
	[SerializeField] private Sprite envelopeAdvancedSprite;
	[SerializeField] private Sprite envelopePremiumSprite;
	[SerializeField] private Sprite envelopeEquipmentSprite;

	/// <summary>
	/// Each of the eight reward kinds has its own sprite field. A kind with no case here leaves the
	/// icon's sprite as it was.
	/// </summary>
	public void SetReward(Reward reward) {
		switch (reward.Type) {
		case Reward.reward_t.CREDITS:				icon.sprite = creditsSprite; break;
		case Reward.reward_t.ENERGY_DRINKS:			icon.sprite = energyDrinksSprite; break;
		case Reward.reward_t.TICKETS:				icon.sprite = ticketsSprite; break;
		case Reward.reward_t.CARD_CREDITS:			icon.sprite = cardCreditsSprite; break;
		case Reward.reward_t.ENVELOPE_BASIC:		icon.sprite = envelopeBasicSprite; break;
		case Reward.reward_t.ENVELOPE_ADVANCED:		icon.sprite = envelopeAdvancedSprite; break;
		case Reward.reward_t.ENVELOPE_PREMIUM:		icon.sprite = envelopePremiumSprite; break;
		case Reward.reward_t.ENVELOPE_EQUIPMENT:	icon.sprite = envelopeEquipmentSprite; break;
		}
		// A Quantity of 3 shows as "x3".
		amountLabel.text = "x" + reward.Quantity;
	}
}
