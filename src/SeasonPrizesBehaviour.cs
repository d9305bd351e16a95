/*
 * Shows one season prize: the category name, the quantity taken from the pair's key, and an image
 * from the shared sprite cache looked up by the packet type's name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SeasonPrizesBehaviour : MonoBehaviour {
	[SerializeField]
	private	Text	categoryLabel;

	[SerializeField]
	private	Text	quantityLabel;

	[SerializeField]
	private	Image	prizeImage;

	public void	ShowPrize (string category, KeyValuePair<int, Packet> prizeInfo) {
		categoryLabel.text	= category;
		// The pair's Key holds the quantity shown as text.
		quantityLabel.text	= prizeInfo.Key.ToString();

		var						prizeType				= prizeInfo.Value.Type;
		Sprite					prizeSprite			= CacheBehaviour.Instance.resourcesDictionary.Dictionary[prizeType.ToString()];

		prizeImage.sprite	= prizeSprite;
	}
}
