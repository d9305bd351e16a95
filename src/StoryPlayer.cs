/*
 * Reads a StoryPlayer's name, situation, position and rarity from a dictionary. The name key is
 * the capitalised "Name" while the others are lowercase. The numeric codes are cast to the
 * AbstractCard enums without any range check.
 */
using System.Collections.Generic;
using System;

public class StoryPlayer {
	public string Name { get; private set; }	
	public int Situation { get; private set; }
	public AbstractCard.Position_t Position { get; private set; }
	public AbstractCard.Rarity_t Rarity { get; private set; }

	public StoryPlayer(Dictionary<string, object> info) {
		Name = (string)info["Name"];
		Situation = Convert.ToInt32(info["situation"]);
		Position = (AbstractCard.Position_t)Convert.ToInt32(info["position"]);
		Rarity = (AbstractCard.Rarity_t)Convert.ToInt32(info["rarity"]);
	}
}
