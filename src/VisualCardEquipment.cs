using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An equipment card: icon, name, the attack and defense it adds, the position it fits, and in the
/// album the units owned.
/// </summary>
public class VisualCardEquipment : VisualCardAbstract
{
	[SerializeField] private Image positionColor;
	[SerializeField] private Text attackLabel;
	[SerializeField] private Text defenseLabel;
	[SerializeField] private Text tokensLabel;

	private int mNumTokens;

	public int NumTokens
	{
		set { mNumTokens = value; }
	}

	public override void ShowCard(AbstractCard card, bool drawRep, bool shadowed = false)
	{
		EquipmentCard equipment = (EquipmentCard)card;
		cardName.text = Localization.Instance.Get(equipment.Name);
		positionColor.color = CacheBehaviour.Instance.positionsDictionary.Dictionary[equipment.Position.ToString()];
		attackLabel.text = "+" + equipment.AttackValue;
		defenseLabel.text = "+" + equipment.DefenseValue;
		SetPicture(AssetManagerGD.Instance.GetAssetFromBundle(AssetManagerGD.Instance.equipmentsBundle, equipment.Sprite) as Texture2D, shadowed);
		SetRarity(equipment.Rarity);

		tokensLabel.gameObject.SetActive(drawRep && !shadowed);
		tokensLabel.text = mNumTokens.ToString();
	}
}
