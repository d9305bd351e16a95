/*
 * Holds one player's match state, read from a dictionary or set to defaults: condition, injury,
 * cards, sanctions, equipment and the two situation codes. Numeric entries may arrive boxed as
 * double or as long, so each is checked and converted to int before it is stored. After loading,
 * the public setters and the small mutators let other code update the state in place.
 */
using System.Collections.Generic;
using System;

public class Condition {
	public string IdTradingCard { get; private set; }
	public int ConditionValue { get; set; }
	public int Injured { get; set; }
	public int YellowCards { get; set; }
	public bool RedCard { get; set; }
	public bool HasBeenHealed { get; set; }
	public bool HasBeenAppealed { get; set; }
	public int NumSanctioned { get; set; }
	public string EquipmentId { get; set; }
	public int EquipmentDuration { get; set; }
	public int Situation { get; set; }
	/// <summary>
	/// Only ChangeSituations can change this from outside, and it always updates it together with
	/// Situation.
	/// </summary>
	public int TeamSituation { get; private set; }
	public int CalculatedAttackValue { get; private set; }
	public int CalculatedDefenseValue { get; private set; }
	public int CalculatedQuality { get; private set; }

	public Condition(Dictionary<string, object> conditionInfo) {
		// _id is optional. It is a nested dictionary whose $oid entry holds the id as text.
		// Without it, IdTradingCard stays null, unlike the parameterless constructor, which uses
		// an empty string.
		if (conditionInfo.ContainsKey("_id")) {
			Dictionary<string, object> objectIdInfo = (Dictionary<string, object>)conditionInfo["_id"];
			IdTradingCard = (string)objectIdInfo["$oid"];
		}

		// A double is converted by Convert.ToInt32, which rounds to the nearest integer with ties
		// to even, so 2.5 gives 2. Anything else is unboxed as long, so a boxed int throws
		// InvalidCastException and a null value throws NullReferenceException. The same pattern
		// repeats for each numeric field below.
		if (conditionInfo["condition"] != null && conditionInfo["condition"].GetType() == typeof(double)) {
			ConditionValue = Convert.ToInt32((double)conditionInfo["condition"]);
		} else {
			ConditionValue = Convert.ToInt32((long)conditionInfo["condition"]);
		}
		if (conditionInfo["injured"] != null && conditionInfo["injured"].GetType() == typeof(double)) {
			Injured = Convert.ToInt32((double)conditionInfo["injured"]);
		} else {
			Injured = Convert.ToInt32((long)conditionInfo["injured"]);
		}
		if (conditionInfo["yellowCards"] != null && conditionInfo["yellowCards"].GetType() == typeof(double)) {
			YellowCards = Convert.ToInt32((double)conditionInfo["yellowCards"]);
		} else {
			YellowCards = Convert.ToInt32((long)conditionInfo["yellowCards"]);
		}

		// redCard must be present and boxed as bool. Unlike appeal and hospital, it has no
		// default.
		RedCard = (bool)conditionInfo["redCard"];

		// A missing appeal or hospital key counts as false.
		HasBeenAppealed = conditionInfo.ContainsKey("appeal") ? (bool)conditionInfo["appeal"] : false;
		HasBeenHealed = conditionInfo.ContainsKey("hospital") ? (bool)conditionInfo["hospital"] : false;

		if (conditionInfo["sanctioned"] != null && conditionInfo["sanctioned"].GetType() == typeof(double)) {
			NumSanctioned = Convert.ToInt32((double)conditionInfo["sanctioned"]);
		} else {
			NumSanctioned = Convert.ToInt32((long)conditionInfo["sanctioned"]);
		}
		if (conditionInfo["situation"] != null && conditionInfo["situation"].GetType() == typeof(double)) {
			Situation = Convert.ToInt32((double)conditionInfo["situation"]);
		} else {
			Situation = Convert.ToInt32((long)conditionInfo["situation"]);
		}
		if (conditionInfo["teamSituation"] != null && conditionInfo["teamSituation"].GetType() == typeof(double) ) {
			TeamSituation = Convert.ToInt32((double)conditionInfo["teamSituation"]);
		} else {
			TeamSituation = Convert.ToInt32((long)conditionInfo["teamSituation"]);
		}

		// The equipment key must exist, but a null or non-dictionary value leaves EquipmentId null
		// and EquipmentDuration 0.
		Dictionary<string, object> equipment = conditionInfo["equipment"] as Dictionary<string, object>;
		if (equipment != null) {
			EquipmentId = (string)equipment["idEquipment"];
			EquipmentDuration = Convert.ToInt32(equipment["matches"]);
		}
	}

	/// <summary>
	/// Defaults for a player with no stored state: condition 20, no injury, cards, sanctions or
	/// equipment, the healed and appealed flags false, and -1 for both situations.
	/// </summary>
	public Condition() {
		IdTradingCard = string.Empty;
		ConditionValue = 20;
		Injured = 0;
		YellowCards = 0;
		RedCard = false;
		NumSanctioned = 0;
		EquipmentId = null;
		EquipmentDuration = 0;
		Situation = -1;
		TeamSituation = -1;
	}

	/// <summary>
	/// Sets both situations at once. This is the only public way to change TeamSituation.
	/// </summary>
	public void ChangeSituations(int situation, int teamSituation) {
		Situation = situation;
		TeamSituation = teamSituation;
	}

	/// <summary>
	/// These mutators only ever set their flag to true. Clearing it needs the public setter.
	/// </summary>
	public void SetAppeal() {
		HasBeenAppealed = true;
	}

	public void SetHealing() {
		HasBeenHealed = true;
	}
}
