/*
 * Holds shop items under a content container; it starts hidden on Awake and is shown or hidden by
 * toggling its GameObject.
 */
using UnityEngine;

public class ShopGroupBehaviour : MonoBehaviour
{
	[SerializeField] private RectTransform contentRectTrans;

	private void Awake()
	{
		Hide ();
	}

	public void Show()
	{
		gameObject.SetActive (true);
	}

	public void Hide()
	{
		gameObject.SetActive (false);
	}

	public void AddShopItem(ShopItem shopItem)
	{
		ShopItemBehaviour.InstantiateNew (shopItem, contentRectTrans);
	}
}
