using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One owned equipment in the player popup's list: icon, name, the attack and defense it adds and
/// the units owned. A click reports it through EquipmentSelected.
/// </summary>
public class EquipmentItemBehaviour : MonoBehaviour
{
	[SerializeField] private Image icon;
	[SerializeField] private Image rarityBackground;
	[SerializeField] private Text equipmentName;
	[SerializeField] private Text attack;
	[SerializeField] private Text defense;
	[SerializeField] private Text quantityLabel;

	public event Action<EquipmentItemBehaviour> EquipmentSelected;

	public EquipmentCard Card { get; private set; }

	/// <summary>
	/// Returns null if the "EquipmentItem" resource is missing or has no EquipmentItemBehaviour.
	/// </summary>
	public static EquipmentItemBehaviour InstantiateNew(EquipmentCard card, int quantity, Transform parent)
	{
		EquipmentItemBehaviour result = null;
		GameObject instanceObj = Instantiate(Resources.Load("EquipmentItem")) as GameObject;

		if (instanceObj != null)
		{
			instanceObj.transform.SetParent(parent);
			instanceObj.transform.localPosition = Vector3.zero;
			instanceObj.transform.localScale = Vector3.one;

			result = instanceObj.GetComponent<EquipmentItemBehaviour>();

			if (result != null)
			{
				result.Init(card, quantity);
			}
		}

		return result;
	}

	public void Init(EquipmentCard card, int quantity)
	{
		Card = card;
		equipmentName.text = Localization.Instance.Get(card.Name);
		attack.text = "+" + card.AttackValue;
		defense.text = "+" + card.DefenseValue;
		quantityLabel.text = quantity.ToString();

		// A missing texture keeps the icon shown before.
		Texture2D texture = AssetManagerGD.Instance.GetAssetFromBundle(AssetManagerGD.Instance.equipmentsBundle, card.Sprite) as Texture2D;
		if (texture != null)
		{
			icon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
		}
		rarityBackground.sprite = CacheBehaviour.Instance.lineUpRaritiesDictionary.Dictionary[card.Rarity.ToString()];
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnClick()
	{
		if (EquipmentSelected != null)
		{
			EquipmentSelected(this);
		}
	}
}
