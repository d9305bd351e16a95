using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the card views. Each kind fills its own values in ShowCard; a shadowed card is one the
/// player does not own, drawn as a dark silhouette.
/// </summary>
public abstract class VisualCardAbstract : MonoBehaviour
{
	[SerializeField] protected Text cardName;
	[SerializeField] protected Image picture;
	[SerializeField] protected Image rarityBackground;
	[SerializeField] protected Color shadowColor = Color.black;

	public abstract void ShowCard(AbstractCard card, bool drawRep, bool shadowed = false);

	/// <summary>
	/// A missing texture keeps the picture shown before.
	/// </summary>
	protected void SetPicture(Texture2D texture, bool shadowed)
	{
		if (texture != null)
		{
			picture.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
		}
		picture.color = shadowed ? shadowColor : Color.white;
	}

	protected void SetRarity(AbstractCard.Rarity_t rarity)
	{
		rarityBackground.sprite = CacheBehaviour.Instance.lineUpRaritiesDictionary.Dictionary[rarity.ToString()];
	}
}
