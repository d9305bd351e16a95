/*
 * Reads a prize as a list of envelopes with quantities. Each entry of the prizes list is parsed as
 * a Packet and also read for its quantity.
 */
using System.Collections.Generic;
using System;

public class Prize {
	public List<KeyValuePair<int, Packet>> PacketList { get; set; }

	public Prize(Dictionary<string, object> prizeInfo) {
		List<object> envelopes = (List<object>)prizeInfo["prizes"]; 
		PacketList = new List<KeyValuePair<int, Packet>>();
		for (int i=0;i<envelopes.Count;i++) {
			Dictionary<string, object> packetInfo = (Dictionary<string, object>)envelopes[i];
			Packet packet = new Packet(packetInfo);
			int quantity = Convert.ToInt32(packetInfo["quantity"]);
			// The quantity is the pair's key, and a list is used rather than a dictionary, so
			// entries may repeat a quantity.
			KeyValuePair<int, Packet> pair = new KeyValuePair<int, Packet>(quantity, packet);
			PacketList.Add(pair);
		}
	}
}
