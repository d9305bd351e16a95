using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TicketsPopup : MonoBehaviour
{

	//--------------------------------------
	// Const
	//--------------------------------------

	const string USE_TICKET_MSG_KEY = "use_ticket_msg";
	const string BUY_TICKETS_MSG_KEY = "buy_tickets_msg";

	//--------------------------------------
	// Inspector Variables
	//--------------------------------------

	[SerializeField]
	private Text creditsLabel;

	[SerializeField]
	private Text creditsPerTicketLabel;

	[SerializeField]
	private GameObject buyTicketsButton;

	//--------------------------------------
	// Privates
	//--------------------------------------

	private System.Action onAccept;

	//--------------------------------------
	// Properties
	//--------------------------------------

	/// <summary>
	/// Sets the credits.
	/// </summary>
	/// <value>The credits.</value>
	private int Credits
	{
		set {
			creditsLabel.text = value.ToString();
		}
	}
	
	//--------------------------------------
	// Unity Methods
	//--------------------------------------

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	private void Awake()
	{
		// Deactivating here defers Start until the first Show, so the ticket lookup and the
		// credits subscription happen then.
		Hide();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// The "oneItem" entry must be a list of dictionaries, or the casts throw.
		List<object> shopItems = (List<object>)StoreManager.Instance.ShopItems["oneItem"];

		int iterator = 0;
		bool stop = false;
		ShopItem ticket = null;
		// Only the first TICKET item is used and later ones are ignored, so its credits set the
		// price shown.
		while (iterator < shopItems.Count && !stop) {
			Dictionary<string, object> shopItemJSON = (Dictionary<string, object>)shopItems[iterator];
			Enums.ShopItem_t type = (Enums.ShopItem_t)System.Convert.ToInt32(shopItemJSON ["type"]);

			if (type == Enums.ShopItem_t.TICKET)
			{
				string idShopItem = shopItemJSON ["idShopItem"] as string;
				string name = shopItemJSON ["name"] as string;
				int quantity = System.Convert.ToInt32 (shopItemJSON ["quantity"]);
				string iconShopItem = shopItemJSON ["icon"] as string;
				string description = shopItemJSON ["description"] as string;
				string img = string.Empty;
				int credits = System.Convert.ToInt32 (shopItemJSON ["credits"]);
				string currency = string.Empty;
				int idPurchase = 0;
				Packet.Packet_t typeEnvelope = Packet.Packet_t.BASIC;
				if (type == Enums.ShopItem_t.ENVELOPE)
					typeEnvelope = (Packet.Packet_t)System.Convert.ToInt32 (shopItemJSON ["typeEnvelope"]);

				ticket = new ShopItem (idShopItem, currency, name, description, 
					quantity, img, credits, idPurchase, 
					iconShopItem, typeEnvelope, type);
				stop = true;
			}

			iterator++;
		}

		Credits = Account.Instance.Credits;
		creditsPerTicketLabel.text = ticket.Credits.ToString();
		// Buying is offered only when credits cover the price, and equal counts: 30 credits and a
		// price of 30 show the button.
		buyTicketsButton.SetActive (Account.Instance.Credits >= ticket.Credits);

		// Paired with the unsubscribe in OnDestroy so the account stops calling this popup once it
		// is gone.
		Account.Instance.CreditsChange += OnCreditsChange;
	}

	/// <summary>
	/// Stops listening to credits changes.
	/// </summary>
	private void OnDestroy()
	{
		Account.Instance.CreditsChange -= OnCreditsChange;
	}

	//--------------------------------------
	// Public Methods
	//--------------------------------------

	/// <summary>
	/// Show popup with the given onAccept function.
	/// </summary>
	/// <param name="onAccept">On accept.</param>
	public void Show(System.Action onAccept)
	{
		// Each call replaces the previous callback, so only the last one runs.
		this.onAccept = onAccept;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Raises the accept event.
	/// </summary>
	public void OnBuyTicket()
	{
		// Does nothing if Show was never called or was given null.
		if (onAccept != null)
			onAccept();
	}

	/// <summary>
	/// Goes to store.
	/// </summary>
	public void GoToStore()
	{
		ScenesManagerBehaviour.Instance.GoToShopScene ();
	}

	//--------------------------------------
	// Private Methods
	//--------------------------------------

	/// <summary>
	/// Raises the credits change event.
	/// </summary>
	/// <param name="credits">Credits.</param>
	private void OnCreditsChange(int credits)
	{
		// Unity's equality reports a destroyed component as null, so a late event does not touch a
		// destroyed label.
		if (this != null)
			Credits = credits;
	}
}
