/*
 * Builds one stadium entry in the shop from a StadiumCard. The factory instantiates the stadium
 * prefab under a parent, and Init shows the uppercased name, the cost, a localized level label and
 * a sprite fetched from the cached stadium dictionary by the card's id. The entry's button opens
 * the stadium confirmation popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopStadiumItemBehaviour : MonoBehaviour
{
  [SerializeField] Text name;
  [SerializeField] Text price;
  [SerializeField] Text level;
  [SerializeField] Image itemSprite;

  public static ShopStadiumItemBehaviour InstantiateNew(StadiumCard item, Transform parent)
  {
    ShopStadiumItemBehaviour itemBehaviour = null;
    GameObject newObject = Instantiate(Resources.Load("ShopStadiumItem")) as GameObject;
    if (newObject != null)
    {
      newObject.transform.SetParent(parent);
      newObject.transform.localPosition = Vector3.zero;
      newObject.transform.localScale = Vector3.one;
      itemBehaviour = newObject.GetComponent<ShopStadiumItemBehaviour>();
      itemBehaviour.Init(item);
    }
    return itemBehaviour;
  }

  public StadiumCard StadiumItem { get; private set; }

  public void ShowConfirmationPopup()
  {
    AudioManager.Instance.PlayButton2Sound();
    StadiumConfirmationPopupBehaviour.Instance.Show(StadiumItem);
  }

  void Init(StadiumCard item)
  {
    StadiumItem = item;
    Name = item.Name;
    Price = item.Cost;
    Icon = item.Id;
    Level = item.Num;
  }

  string Name
  {
    set
    {
      name.text = value.ToUpper();
    }
  }

  int Price { set { price.text = value.ToString(); } }

  int Level
  {
    set
    {
      // Level 3 is shown as the localized level word, a space and 3.
      level.text = Localization.Instance.Get("level") + " " + value;
    }
  }

  string Icon
  {
    set
    {
      // Looks up the cache by the card id, so the sprite must already be cached under that id.
      itemSprite.sprite = CacheBehaviour.Instance.stadiumsDictionary.Dictionary[value];
    }
  }
}
