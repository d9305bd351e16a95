/*
 * Builds card models from key-value dictionaries. PlayerCard reads a footballer's stats, position
 * and primary skill, and StadiumCard reads a stadium's price, capacity, income and predecessor.
 * Setting PlayerCard.Level rebuilds its CardProgress from the initial attack and defense, with the
 * primary skill's value passed as the main value. The same level also gives the rarity through
 * integer division. Both constructors index and cast entries directly, so a missing key or a value
 * of the wrong type throws instead of falling back to a default.
 */
using System.Collections.Generic;
using System;

public class PlayerCard : AbstractCard {
	/// <summary>
	/// Number of levels in each rarity tier. Rarity divides Level by this, so levels 0 to 2 map to
	/// rarity 0 and level 7 maps to rarity 2.
	/// </summary>
	public const int LEVELS_PER_RARITY = 3;

	private int level;

	private bool isDefensePrimary;

	public string LongName { get; private set; }
	public string SpecialAbilityId { get; private set; }
	public int InitAttackValue { get; private set; }
	public int InitDefenseValue { get; private set; }
	public int Quality { get; private set; }
	public Position_t Position { get; private set; }
	public string SpecificPosition { get; private set; }
	public enum skills_t { defense, attack };
	public CardProgress ProgressValues { get; private set; }
	public int Level {
		get {
			return level;
		}
		// Every assignment, including the one in the constructor, replaces ProgressValues with a
		// new CardProgress built for the new level.
		set {
			level = value;
			SetProgressValues(level);
		}
	}
	/// <summary>
	/// Derived, not stored: the value changes whenever Level crosses a multiple of
	/// LEVELS_PER_RARITY. Casting an int to an enum does not throw, so a level past the last tier
	/// gives an unnamed Rarity_t value.
	/// </summary>
	public Rarity_t Rarity {
		get {
			return (Rarity_t)(level / LEVELS_PER_RARITY);
		}
	}

	public PlayerCard(Dictionary<string, object> cardInfo) {
		Id = (string)cardInfo["idCard"];
		Name = (string)cardInfo["name"];
		Sprite = (string)cardInfo["sprite"];
		LongName = (string)cardInfo["nameLarge"];
		SpecialAbilityId = (string)cardInfo["specialSkill"];
		InitAttackValue = Convert.ToInt32(cardInfo["attack"]);
		InitDefenseValue = Convert.ToInt32(cardInfo["defense"]);
		Position = (Position_t)Convert.ToInt32(cardInfo["position"]);
		SpecificPosition = (string)cardInfo["position2"];
		Quality = Convert.ToInt32(cardInfo["quality"]);
		// True only when the primary entry exactly matches the text of skills_t.defense, which is
		// "defense", using an ordinal, case-sensitive comparison. Any other text makes attack the
		// primary skill, and a null entry throws here.
		isDefensePrimary = ((string)cardInfo["primary"]).Equals(skills_t.defense.ToString());
		// Assigned last so that SetProgressValues sees isDefensePrimary and the initial stats
		// already read. If this ran earlier, the progress would be built from the default zeros.
		Level = 0;
	}

	/// <summary>
	/// Rebuilds ProgressValues for level 0 without touching the level field, so Level and
	/// ProgressValues can disagree afterwards.
	/// </summary>
	public void InitProgressValues() {
		SetProgressValues(0);
	}

	/// <summary>
	/// Takes the level as a parameter instead of reading the field, so it can build progress for
	/// any level. The primary skill's initial value is passed as the main value and the other
	/// skill's as the second value. The last flag is true when SpecialAbilityId is neither null nor
	/// empty.
	/// </summary>
	public void SetProgressValues(int level) {
		int initMainValue = 0;
		int initOtherValue = 0;
		skills_t mainSkill;

		if (isDefensePrimary)
		{
			initMainValue = InitDefenseValue;
			initOtherValue = InitAttackValue;
			mainSkill = skills_t.defense;
		}
		else
		{
			initMainValue = InitAttackValue;
			initOtherValue = InitDefenseValue;
			mainSkill = skills_t.attack;
		}
		ProgressValues = new CardProgress(level, mainSkill, initMainValue, initOtherValue, !(string.IsNullOrEmpty(SpecialAbilityId)));
	}
}

public class StadiumCard : AbstractCard {
	public int Cost { get; private set; }
	public int Capacity { get; private set; }
    public int Level { get; private set; }
	public int Num { get; private set; }
	public int WinIncomes { get; private set; }
	public string Description { get; private set; }
	public int Previous { get; private set; }

	public StadiumCard(Dictionary<string, object> cardInfo) {
		// Stadium ids arrive as strings. The same text is prefixed with "s" to form Id and parsed
		// into Num, so "4" gives Id "s4" and Num 4.
		string num = (string)cardInfo["idCardStadium"];
		string previousNum = (string)cardInfo["previousStadium"];

		Id = "s" + num;
		Name = (string)cardInfo["name"];
		Sprite = (string)cardInfo["sprite"];
        Cost = Convert.ToInt32(cardInfo["price"]);
		Capacity = Convert.ToInt32(cardInfo["capacity"]);
		Level = Convert.ToInt32(cardInfo["level"]);
		// The key must exist, but a non-string value becomes null instead of throwing.
		Description = (cardInfo["description"] as string);
		// The previousStadium key must exist. A null value is stored as -1, while non-numeric text
		// makes Int32.Parse throw.
		Previous = (previousNum != null) ? Int32.Parse(previousNum) : -1;
		WinIncomes = Convert.ToInt32(cardInfo["incomeWin"]);
		Num = Int32.Parse(num);
	}
}
