/*
 * Two holders for team state values: StatePlayersInfo keeps recuperation, progression, definition
 * and condition, and StateTrainingsInfo keeps defense, progression, attack and physic. Each can be
 * filled from a dictionary with matching lowercase keys or from four ints. GetStateInfo writes the
 * values back under those same keys, so its output can be passed back to SetStateInfo.
 */
using System.Collections.Generic;
using System;

public class StatePlayersInfo {
	public int Recuperation;
	public int Progression;
	public int Definition;
	public int Condition;

	/// <summary>
	/// Delegates to SetStateInfo, so the first load and later updates parse the dictionary the same
	/// way.
	/// </summary>
	public StatePlayersInfo(Dictionary<string, object> stateInfo) {
		SetStateInfo(stateInfo);
	}

	/// <summary>
	/// Assigns the four fields directly, with the same result as the int overload of SetStateInfo.
	/// </summary>
	public StatePlayersInfo(int recuperation, int progression, int definition, int condition) {
		Recuperation = recuperation;
		Progression = progression;
		Definition = definition;
		Condition = condition;
	}

	/// <summary>
	/// All four keys must be present, or the indexer throws. Convert.ToInt32 accepts numbers or
	/// numeric text, and a null value becomes 0.
	/// </summary>
	public void SetStateInfo(Dictionary<string, object> stateInfo) {
		Recuperation = Convert.ToInt32(stateInfo["recuperation"]);
        Progression = Convert.ToInt32(stateInfo["progression"]);
        Definition = Convert.ToInt32(stateInfo["definition"]);
        Condition = Convert.ToInt32(stateInfo["condition"]);

	}

	public void SetStateInfo(int recuperation, int progression, int definition, int condition) {
		Recuperation = recuperation;
		Progression = progression;
		Definition = definition;
		Condition = condition;
	}

	/// <summary>
	/// Returns a new dictionary each call, so editing it does not change the fields. Its values are
	/// boxed as object, whereas StateTrainingsInfo.GetStateInfo returns int values.
	/// </summary>
	public Dictionary<string, object> GetStateInfo() {
		return new Dictionary<string, object>() { { "recuperation", Recuperation },
			{ "progression", Progression }, { "definition", Definition }, { "condition", Condition } };
	}
}

public class StateTrainingsInfo {
	public int Defense;
	public int Progression;
	public int Attack;
	public int Physic;

	public StateTrainingsInfo(Dictionary<string, object> stateInfo) {
		SetStateInfo(stateInfo);
	}

	/// <summary>
	/// Routes through SetStateInfo, unlike StatePlayersInfo's int constructor, which assigns fields
	/// itself.
	/// </summary>
	public StateTrainingsInfo(int defense, int progression, int attack, int physic) {
		SetStateInfo(defense, progression, attack, physic);
	}

	/// <summary>
	/// Same parsing rules as StatePlayersInfo.SetStateInfo: every key is required and a null value
	/// becomes 0.
	/// </summary>
	public void SetStateInfo(Dictionary<string, object> stateInfo) {
		Defense = Convert.ToInt32(stateInfo["defense"]);
		Progression = Convert.ToInt32(stateInfo["progression"]);
		Attack = Convert.ToInt32(stateInfo["attack"]);
		Physic = Convert.ToInt32(stateInfo["physic"]);
	}

	public void SetStateInfo(int defense, int progression, int attack, int physic) {
		Defense = defense;
		Progression = progression;
		Attack = attack;
		Physic = physic;
	}

	/// <summary>
	/// Built fresh on every call, holding copies of the current values.
	/// </summary>
	public Dictionary<string, int> GetStateInfo() {
		Dictionary<string, int> returnInfoDict = new Dictionary<string, int>(); 
		returnInfoDict.Add("defense", Defense);
		returnInfoDict.Add("progression", Progression);
		returnInfoDict.Add("attack", Attack);
		returnInfoDict.Add("physic", Physic);
		return returnInfoDict;
	}
}
