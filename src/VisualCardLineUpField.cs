/*
 * Draws the small player card from a PlayerCard, without the quality, position text and copies of
 * the full card. Condition is set apart through ShowCondition. Attack and defense can be changed
 * later with a booster flag that colours them green.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The small card a player shows on the pitch and in the signed-up windows: name, attack, defense
/// and condition, with a warning effect while the player plays handicapped.
/// </summary>
public class VisualCardLineUpField : VisualCardAbstract
{
	[SerializeField] private Image positionColor;
	[SerializeField] private Text attackLabel;
	[SerializeField] private Text defenseLabel;
	[SerializeField] private Image conditionBar;
	[SerializeField] private GameObject injuredIcon;
	[SerializeField] private GameObject sanctionedIcon;
	[SerializeField] private GameObject warningEffect;

	public int Condition
	{
		// Condition runs 0 to 100 and fills the bar 0 to 1: a value of 75 gives 0.75.
		set { conditionBar.fillAmount = (float)value / 100; }
	}

	public override void ShowCard(AbstractCard card, bool drawRep, bool shadowed = false)
	{
		PlayerCard player = (PlayerCard)card;
		cardName.text = player.Name;
		positionColor.color = CacheBehaviour.Instance.positionsDictionary.Dictionary[player.Position.ToString()];
		// Starts at the card's values in white; the line-up can change them after.
		ChangeAttackValue(player.ProgressValues.AttackValue, false);
		ChangeDefenseValue(player.ProgressValues.DefenseValue, false);
		SetPicture(AssetManagerGD.Instance.GetAssetFromPlayerBundles(player.Sprite) as Texture2D, shadowed);
		SetRarity(player.Rarity);
	}

	public void ShowCondition(Condition condition)
	{
		Condition = condition.ConditionValue;
		// Injured and NumSanctioned are counts: any value above zero shows its icon.
		injuredIcon.SetActive(condition.Injured > 0);
		sanctionedIcon.SetActive(condition.NumSanctioned > 0);
	}

	public void ActiveWarningEffect(bool active)
	{
		warningEffect.SetActive(active);
	}

	public void ChangeAttackValue(int value, bool booster)
	{
		attackLabel.text = value.ToString();
		// Green marks a raised value; white is the plain one.
		attackLabel.color = booster ? Color.green : Color.white;
	}

	public void ChangeDefenseValue(int value, bool booster)
	{
		defenseLabel.text = value.ToString();
		defenseLabel.color = booster ? Color.green : Color.white;
	}
}
