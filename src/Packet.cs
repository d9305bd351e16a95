/*
 * Describes an envelope of cards by numeric id and type, read from a dictionary or given directly.
 * Neither constructor fills the card list, so PacketCards stays null until SetCardsList is called.
 */
using System.Collections.Generic;
using System;

public class Packet {
	public enum Packet_t { BASIC, ADVANCED, PREMIUM, EQUIPMENTS };
	public int Id { get; private set; }
	public Packet_t Type { get; private set; }
	public List<AbstractCard> PacketCards { get; private set; }

	public Packet(Dictionary<string, object> info) {
		Id = Convert.ToInt32(info["id"]);
		Type = (Packet_t)Convert.ToInt32(info["type"]);
	}

	public Packet(int id, Packet_t type) {
		Id = id;
		Type = type;
	}

	public void SetCardsList(List<AbstractCard> cards) {
		// Stores the caller's list reference as is.
		PacketCards = cards;
	}
}
