/*
 * A timed shop offer that bundles a list of items. The base ShopItem gets zero amount, credits and
 * card credits, and a BASIC envelope type.
 */
using System.Collections.Generic;

public class OfferItem : ShopItem {
	public double Time { get; private set; }
	public List<object> Items { get; private set; }

	public OfferItem(string id, string shopId, string name, string description, List<object> items, string price, string icon, Enums.ShopItem_t type, double time) : base(id, shopId, name, description, 0, price, 0, 0, icon, Packet.Packet_t.BASIC, type) {
		Time = time;
		Items = items;
	}
}
