/*
 * Builds and drives one offer entry in the shop UI. A static factory loads the offer prefab from
 * Resources, parents it and calls Init. Init copies the OfferItem's price, localized title and
 * description, and bundle icon into the UI fields, then starts a coroutine that redraws the
 * remaining time every second as days, hours and minutes. The parent given at creation is stored
 * so Clone can build a twin under the same transform.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OfferItemBehaviour : MonoBehaviour
{
    [SerializeField] Text price;
    [SerializeField] Text date;
    [SerializeField] Text title;
    [SerializeField] Text description;
    [SerializeField] Image itemSprite;
    TimeSpan timeSpan;
    string formatedTime;
    double offerTimeRemaining;
    Transform localParent;

    /// <summary>
    /// Returns null when the prefab fails to load or lacks this component; in either case Init is
    /// not run, so no countdown starts.
    /// </summary>
    public static OfferItemBehaviour InstantiateNew(OfferItem item, Transform parent)
    {
        OfferItemBehaviour itemBehaviour = null;
        GameObject newObject = Instantiate(Resources.Load("OfferItem")) as GameObject;
        if (newObject != null)
        {
            newObject.transform.SetParent(parent);
            // Position and scale are reset after SetParent, which by default keeps the world
            // transform, so the entry sits at the parent's origin at unit scale.
            newObject.transform.localPosition = Vector3.zero;
            newObject.transform.localScale = Vector3.one;
            itemBehaviour = newObject.GetComponent<OfferItemBehaviour>();
            if (itemBehaviour != null)
            {
                itemBehaviour.Init(item, parent);
            }
        }
        return itemBehaviour;
    }

    public OfferItem OfferItem { get; private set; }

    public void ShowConfirmationPopup()
    {
        ConfirmationPopupBehaviour.Instance.Show(OfferItem);
    }

    /// <summary>
    /// Uses the parent captured in Init, so the clone lands in the same container and starts its
    /// own countdown from the item's full Time, not from this entry's decremented value.
    /// </summary>
    public OfferItemBehaviour Clone()
    {
        return OfferItemBehaviour.InstantiateNew(OfferItem, localParent);
    }

    void Init(OfferItem item, Transform parent)
    {
        OfferItem = item;
        Price = item.Price;
        Title = item.Name;
        Description = item.Description;
        Icon = item.Icon;
        offerTimeRemaining = item.Time;
        localParent = parent;
        StartCoroutine(SponsorTimeCountDown());
    }

    string Price { set { price.text = value; } }
    string Title { set { title.text = Localization.Instance.Get(value); } }
    string Description { set { description.text = Localization.Instance.Get(value); } }
    string Time { set { date.text = value; } }
    string Icon
    {
        set
        {
            Texture2D texture = AssetManagerGD.Instance.GetAssetFromBundle(AssetManagerGD.Instance.offerItemsBundle, value) as Texture2D;
            if (texture != null)
            {
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                this.itemSprite.sprite = sprite;
                itemSprite.enabled = true;
            }
        }
    }

    IEnumerator SponsorTimeCountDown()
    {
        while (true)
        {
            timeSpan = TimeSpan.FromSeconds(offerTimeRemaining);
            formatedTime = string.Format(" {0:D2} " + Localization.Instance.Get("days_key") + " {1:D2} " + Localization.Instance.Get("hours_key") + " {2:D2} " + Localization.Instance.Get("minutes_key"), timeSpan.Days,
                                          timeSpan.Hours,
                                          timeSpan.Minutes);
            Time = formatedTime;
            yield return new WaitForSeconds(1);
            offerTimeRemaining--;
        }
    }
}
