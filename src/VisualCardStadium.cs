using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stadium card: picture, name, capacity and the level it opens at.
/// </summary>
public class VisualCardStadium : VisualCardAbstract
{
	[SerializeField] private Text capacityLabel;
	[SerializeField] private Text levelLabel;

	public override void ShowCard(AbstractCard card, bool drawRep, bool shadowed = false)
	{
		StadiumCard stadium = (StadiumCard)card;
		cardName.text = stadium.Name.ToUpper();
		capacityLabel.text = stadium.Capacity.ToString();
		levelLabel.text = Localization.Instance.Get("level") + " " + stadium.Level;
		picture.sprite = CacheBehaviour.Instance.stadiumsDictionary.Dictionary[stadium.Sprite];
		picture.color = shadowed ? shadowColor : Color.white;
	}
}
