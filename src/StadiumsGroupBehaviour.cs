/*
 * Hosts the shop's stadium list, adding one item under contentRectTrans for each cached stadium
 * card in list order. Because Awake deactivates the object, Start builds the list only when it is
 * first shown.
 */
using UnityEngine;

public class StadiumsGroupBehaviour : MonoBehaviour {

	[SerializeField]
	private RectTransform contentRectTrans;

	void Awake () {
		Hide();
	}

	void Start () {
		AddStadiums();
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void AddStadiumItem(StadiumCard stadiumItem) {
		ShopStadiumItemBehaviour.InstantiateNew(stadiumItem, contentRectTrans);
	}

	private void AddStadiums() {
		for (int i = 0; i < CacheBehaviour.Instance.StadiumCardsList.Count; ++i) {
			StadiumCard sci = CacheBehaviour.Instance.StadiumCardsList [i];
			AddStadiumItem (sci);
		}
	}
}
