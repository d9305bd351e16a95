/*
 * Describes one item sold in the shop. Every property has a private setter and is filled only by
 * the constructor, so an instance does not change after creation.
 */
using System;

public class ShopItem {
	public string Id { get; private set; }
	public string ShopId { get; private set; }
	public string Name { get; private set; }
	public int Amount { get; private set; }
	public string Price { get; private set; } // string because it has currency notation
	public int Credits { get; private set; }
	public int CardCredits { get; private set; }
	public string Icon { get; private set; }
    /// <summary>
    /// The kind of packet the item relates to. OfferItem always passes BASIC.
    /// </summary>
    public Packet.Packet_t EnvelopeType { get; private set; }
	public Enums.ShopItem_t Type { get; private set; }
	public string Description { get; private set; }

	/// <summary>
	/// Arguments are stored as given, with no checks. The parameter order puts description fourth,
	/// before amount, which differs from the property order, so callers must follow this list.
	/// </summary>
	public ShopItem(string id, string shopId, string name, string description, int amount, string price, int credits, int cardCredits, string icon, Packet.Packet_t envelopeType, Enums.ShopItem_t type) {
		Id = id;
		ShopId = shopId;
		Name = name;
		Amount = amount;
		Price = price;
		Credits = credits;
		CardCredits = cardCredits;
		Icon = icon;
		EnvelopeType = envelopeType;
		Type = type;
		Description = description;
	}
}
