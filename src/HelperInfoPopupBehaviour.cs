/*
 * A single popup instance shows a localized title and description plus an image. The content comes
 * either from a shop item or from a name, description and sprite key passed in directly. The
 * shop-item path loads its image from the shop items asset bundle. The other path takes a ready
 * sprite from the cached resources dictionary. Both Show overloads fill the view before activating
 * the object.
 */
using UnityEngine;

/*
	===========================================================================
	CLASE HelperInfoPopupBehaviour
	===========================================================================
	Contiene las referencias al popup de información de helper y se encarga
	de la comunicación de los datos y eventos con la vista
*/
public class HelperInfoPopupBehaviour : MonoBehaviour
{
    #region INSPECTOR VARIABLES
    [SerializeField] private UnityEngine.UI.Text title;
    [SerializeField] private UnityEngine.UI.Text description;
    [SerializeField] private UnityEngine.UI.Image itemSprite;
	#endregion

	#region PRIVATE ATTRIBUTES
	/// <summary>
	/// Holds the first instance to wake. Later copies destroy their game object.
	/// </summary>
	private static HelperInfoPopupBehaviour mInstance;
	#endregion

	#region UNITY CALLBACKS
	// Use this for initialization
    void Awake()
    {
		if (mInstance == null)
		{
			mInstance = this;
			Hide();
		}	
		else
		{
			Destroy(gameObject);
		}
	}
	#endregion

	#region PROPERTIES
	public static HelperInfoPopupBehaviour Instance
	{
		get {return mInstance;}
	}
    #region SEND
    private string Title
    {
        set { title.text = Localization.Instance.Get(value, Localization.StringModifier.TO_UPPER); }
    }

    private  string Description
    {
        // The description is localized without the uppercase modifier that Title applies.
        set { description.text = Localization.Instance.Get(value); }
    }

    private string Icon
    {
        set
        {
            // Only the shop items bundle is searched. If the texture is missing, the previous
            // sprite stays in place.
            Texture2D item = AssetManagerGD.Instance.GetAssetFromBundle(AssetManagerGD.Instance.shopItemsBundle, value) as Texture2D;
            if (item != null)
            {
                Sprite itemTexture = Sprite.Create(item, new Rect(0, 0, item.width, item.height), Vector2.zero);
                itemSprite.sprite = itemTexture;
            }
        }
    }

    private string IconSprite
    {
        set
        {
            // Uses the dictionary indexer, so the key must already exist in the cached resources.
            itemSprite.sprite = CacheBehaviour.Instance.resourcesDictionary.Dictionary[value];
        }
    }
    #endregion
	#endregion

	#region PUBLIC METHODS
    /*
	================
	Show
	================
	Muestra el popup de información
	*/

    public void Show(ShopItem shopItem)
    {
        Init(shopItem);
        gameObject.SetActive(true);
    }

    public void Show(string name, string description, string sprite)
    {
        Init(name, description, sprite);
        gameObject.SetActive(true);
    }

	/*
	================
	Hide
	================
	Oculta el popup de información
	*/
	public void Hide()
	{
        gameObject.SetActive(false);
	}
	#endregion

	#region PRIVATE METHODS
    private void Init(ShopItem shopItem)
    {
        Title = shopItem.Name;
        Description = shopItem.Description;
        Icon = shopItem.Icon;
    }

    private void Init(string name, string description, string sprite)
    {
        Title = name;
        Description = description;
        IconSprite = sprite;
    }
	#endregion
}
