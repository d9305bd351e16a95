/*
 * Shows a popup that describes one player card. ShowCard fills every widget through Init, then
 * activates the object and plays the open sound. Hide and Close only deactivate it, and Start
 * hides it on load. Init takes the portrait from the player asset bundles, and the background
 * sprite and position color from cache dictionaries keyed by enum names. Jersey colors come from
 * the account, and the labels are localized.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SignedUpCardPopupBehaviour : MonoBehaviour
{
	[SerializeField]
	private Image[] starImages;

	[SerializeField]
	private Image playerImage;

	[SerializeField]
	private Image playerImageBackground;

	[SerializeField]
	private Text playerName;

	[SerializeField]
	private Text positionLabel;

	[SerializeField]
	private Text teamQualityLabel;

	[SerializeField]
	private Text defenseValueLabel;

	[SerializeField]
	private Text attackValueLabel;

	[SerializeField]
	private GameObject specialAbility;

	[SerializeField]
	private GameObject noSpecialAbility;

	[SerializeField]
	private Text specialAbilityName;

	[SerializeField]
	private Text specialAbilityDescription;

	[SerializeField]
	private Sprite[] bronzeStars;

	[SerializeField]
	private Sprite[] silverStars;

	[SerializeField]
	private Sprite[] goldenStars;

	[SerializeField]
	private Image jerseyChest;

	[SerializeField]
	private Image jerseyArms;

	[SerializeField]
	private Image jerseyDetails;

	[SerializeField]
	private Image positionImageColor;

	private PlayerCard myPlayerCard;

	private Sprite[][] starSprites;

	private string PlayerLongName
	{
		set
		{
			this.playerName.text = value;
		}
	}

	private string SpecialAbility
	{
		set
		{
			// An empty or null id shows the no-ability panel instead, but the name and description
			// lookups below still run with just the "sa_" prefixes.
			this.noSpecialAbility.SetActive(string.IsNullOrEmpty(value));
			this.specialAbility.SetActive(!string.IsNullOrEmpty(value));
			this.specialAbilityName.text = Localization.Instance.Get("sa_" + value, new string[0]) + ":";
			this.specialAbilityDescription.text = Localization.Instance.Get("sa_desc_" + value, new string[0]);
		}
	}

	private void Start()
	{
		this.Hide();
	}

	public void ShowCard(PlayerCard player)
	{
		// Filling before activation means the popup never appears showing the previous card's
		// data.
		this.Init(player);
		base.gameObject.SetActive(true);
		AudioManager.Instance.PlayOpenInfoPopup();
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public void Close()
	{
		this.Hide();
	}

	private void Init(PlayerCard player)
	{
		this.myPlayerCard = player;
		Texture2D playerTexture = AssetManagerGD.Instance.GetAssetFromPlayerBundles(player.Sprite) as Texture2D;
		// The rect spans the whole texture, and Vector2.zero puts the pivot at the bottom-left
		// corner.
		this.playerImage.sprite = Sprite.Create(playerTexture, new Rect(0f, 0f, (float)playerTexture.width, (float)playerTexture.height), Vector2.zero);
		this.playerImageBackground.sprite = CacheBehaviour.Instance.lineUpRaritiesDictionary.Dictionary[player.Rarity.ToString()];
		this.PlayerLongName = player.LongName;
		this.SpecialAbility = player.SpecialAbilityId;
		this.teamQualityLabel.text = player.Quality.ToString();
		this.defenseValueLabel.text = player.ProgressValues.DefenseValue.ToString();
		this.attackValueLabel.text = player.ProgressValues.AttackValue.ToString();
		// The order sets the tier index used by DrawStars: 0 bronze, 1 silver, 2 golden.
		this.starSprites = new Sprite[][]
		{
			this.bronzeStars,
			this.silverStars,
			this.goldenStars
		};
		this.DrawStars(player.Level);
		this.jerseyChest.color = Account.Instance.Jersey.Chest.Color;
		this.jerseyArms.color = Account.Instance.Jersey.Arms.Color;
		this.jerseyDetails.color = Account.Instance.Jersey.Detail.Color;
		this.positionLabel.text = Localization.Instance.Get(player.SpecificPosition, Localization.StringModifier.TO_UPPER, new string[0]);
		this.positionImageColor.color = CacheBehaviour.Instance.positionsDictionary.Dictionary[this.myPlayerCard.Position.ToString()];
	}

	private void DrawStars(int cardLevel)
	{
		// Every three levels move up a tier. For example, level 4 gives tier 1 (silver) and
		// litStars 1, so star 0 gets sprite [1] and the rest get sprite [0]. Levels 0 through 8
		// fall within the three tiers.
		int tierIndex = cardLevel / 3;
		Sprite[] tierSprites = this.starSprites[tierIndex];
		int litStars = cardLevel % 3;
		for (int i = 0; i < this.starImages.Length; i++)
		{
			this.starImages[i].sprite = ((i >= litStars) ? tierSprites[0] : tierSprites[1]);
		}
	}
}
