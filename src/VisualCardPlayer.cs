using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The full player card: picture, name, position, quality, attack and defense, condition, and in
/// the album the copies owned and whether the player is in the team.
/// </summary>
public class VisualCardPlayer : VisualCardAbstract
{
	[SerializeField] private Text positionLabel;
	[SerializeField] private Image positionColor;
	[SerializeField] private Text qualityLabel;
	[SerializeField] private Text attackLabel;
	[SerializeField] private Text defenseLabel;
	[SerializeField] private Image conditionBar;
	[SerializeField] private GameObject injuredIcon;
	[SerializeField] private GameObject sanctionedIcon;
	[SerializeField] private Text tokensLabel;
	[SerializeField] private GameObject inTeamMark;

	private int mNumTokens;

	public int NumTokens
	{
		set { mNumTokens = value; }
	}

	public bool InTeam
	{
		set { inTeamMark.SetActive(value); }
	}

	public int Condition
	{
		// Condition runs 0 to 100 and fills the bar from 0 to 1.
		set { conditionBar.fillAmount = (float)value / 100; }
	}

	/// <summary>
	/// Attack and defense start at the card's values for its level; the line-up changes them after.
	/// The copies are drawn only for an owned card when drawRep is set.
	/// </summary>
	public override void ShowCard(AbstractCard card, bool drawRep, bool shadowed = false)
	{
		PlayerCard player = (PlayerCard)card;
		cardName.text = player.Name;
		positionLabel.text = Localization.Instance.Get(player.SpecificPosition, Localization.StringModifier.TO_UPPER);
		positionColor.color = CacheBehaviour.Instance.positionsDictionary.Dictionary[player.Position.ToString()];
		qualityLabel.text = player.Quality.ToString();
		ChangeAttackValue(player.ProgressValues.AttackValue, false);
		ChangeDefenseValue(player.ProgressValues.DefenseValue, false);
		SetPicture(AssetManagerGD.Instance.GetAssetFromPlayerBundles(player.Sprite) as Texture2D, shadowed);
		SetRarity(player.Rarity);

		tokensLabel.gameObject.SetActive(drawRep && !shadowed);
		tokensLabel.text = mNumTokens.ToString();
	}

	public void ShowCondition(Condition condition)
	{
		Condition = condition.ConditionValue;
		injuredIcon.SetActive(condition.Injured > 0);
		sanctionedIcon.SetActive(condition.NumSanctioned > 0);
	}

	/// <summary>
	/// A value raised by equipment is drawn green.
	/// </summary>
	public void ChangeAttackValue(int value, bool booster)
	{
		attackLabel.text = value.ToString();
		attackLabel.color = booster ? Color.green : Color.white;
	}

	public void ChangeDefenseValue(int value, bool booster)
	{
		defenseLabel.text = value.ToString();
		defenseLabel.color = booster ? Color.green : Color.white;
	}
}
