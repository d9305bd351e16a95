using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 
/// Class <c>PreGameStatisticsBehaviour</c> Defines the logic associated with the pre-game statistic interface in which
/// user team statistics and rival statistics are displayed factorized with the rate of battle.
/// See <c>StatePlayersInfo</c> for more information.
/// </summary>
public class PreGameStatisticsBehaviour : MonoBehaviour
{
	/// <summary>
	/// Defines a set of references to the user and rival line up bars.
	/// </summary>
	[SerializeField]
	private LineUpStatisticsBehaviour[] statisticBars;

	/// <summary>
	/// Calculates line up bars values.
	/// </summary>
	/// <param name="isPlayer">True if the given lineup is the user one.</param>
	/// <param name="lineUp">Players of the line up</param>
	/// <param name="trainings">Trainings of the team</param>
	public void Init(bool isPlayer, List<Player> lineUp, StateTrainingsInfo trainings)
	{
		// Both passes sum per-row values over six rows from CalculateNumRow; the condition total
		// is divided by 11 in CalculateStatistics.
		int[] attackRowValues = CalculateRowValues(lineUp, false);
		int[] defenseRowValues = CalculateRowValues(lineUp, true);
		int lineUpCondition = CalculateConditionValue(lineUp);
		CalculateStatistics(isPlayer, attackRowValues, defenseRowValues, lineUpCondition, trainings, false);
	}

	/// <summary>
	/// Sets the statistic values for the given list.
	/// </summary>
	/// <param name="values">List of statistic values</param>
	public void Init(List<float> values)
	{
		// values[i] must exist for every bar or an ArgumentOutOfRangeException is thrown.
		for(int i = 0; i < statisticBars.Length; i++)
		{
			statisticBars[i].SetStatisticValues(values[i]);
		}
	}

	/// <summary>
	/// Calculates the statistic values for the given line up.
	/// </summary>
	/// <param name="isPlayer">True if the given lineup is the user one.</param>
	/// <param name="attackRowsValues">Attack values for each row</param>
	/// <param name="defenseRowsValues">Defense values for each row</param>
	/// <param name="conditionValue">Condition values for the hole line up</param>
	/// <param name="stateTrainings">Trainings for each row</param>
	/// <param name="showParticles">Defines if particles have to be triggered</param>
	private void CalculateStatistics(bool isPlayer, int[] attackRowsValues, int[] defenseRowsValues,
		int conditionValue, StateTrainingsInfo stateTrainings, bool showParticles)
	{

		//DEFENSE
		float defense = defenseRowsValues[0] + defenseRowsValues[1] + defenseRowsValues[2] * 0.5f +
		                (defenseRowsValues[3] + defenseRowsValues[4] + defenseRowsValues[5]) * 0.25f;
		// Defense weights rows 0 and 1 fully, row 2 by half and rows 3 to 5 by a quarter: rows of
		// 10 each give 10+10+5+7.5 = 32.5, which rounds to 32 because RoundToInt rounds halves to
		// even.
		int defenseRounded =  Mathf.RoundToInt(defense);

		//PROGRESSION
		float progression = attackRowsValues[3] + (attackRowsValues[2] + attackRowsValues[4]) * 0.5f +
		                    (attackRowsValues[0] + attackRowsValues[1] + attackRowsValues[5]) * 0.25f;
		// Progression centres on row 3, with rows 2 and 4 at half and rows 0, 1 and 5 at a
		// quarter.
		int progressionRounded =  Mathf.RoundToInt(progression);

		//ATTACK
		float attack = attackRowsValues[5] + attackRowsValues[4] * 0.5f + (attackRowsValues[3] + attackRowsValues[2] + attackRowsValues[1]) * 0.25f;
		// Attack weights row 5 fully, row 4 by half and rows 1 to 3 by a quarter; row 0 does not
		// count.
		int attackRounded =  Mathf.RoundToInt(attack);

		//CONDITION
		int cond = conditionValue / 11;
		int condition = Mathf.RoundToInt(cond);

		StatePlayersInfo state = new StatePlayersInfo(defenseRounded, progressionRounded, attackRounded, condition);

		// Only the user's line-up updates Account.State; the rival's is only displayed.
		if(isPlayer)
		{
			Account.Instance.State = state;
		}

		SetStatisticsValues(state, stateTrainings, showParticles);
	}

	/// <summary>
	/// Calculates row values given attack or defense
	/// </summary>
	/// <param name="players">Players to be calculated</param>
	/// <param name="isDefense">True if row is defense</param>
	/// <returns>List of row values</returns>
	private int[] CalculateRowValues(List<Player> players, bool isDefense)
	{
		int[] rowValues = new int[6];
		for(int i = 0; i < players.Count; i++)
		{
			Player p = players[i];
			int situation = p.Condition.Situation;
			// The player adds to the row of their situation, not of their card position.
			int row = CalculateNumRow(situation);
			bool correctlySituated = IsCorrectlySituated(p.Card.Position, situation);
			int value = isDefense ? p.Card.ProgressValues.DefenseValue : p.Card.ProgressValues.AttackValue;
			// A player out of position adds half their value, rounded down: 15 becomes 7.
			// Equipment is added in full.
			int posValue = correctlySituated ? value : Mathf.FloorToInt(value * 0.5f);
			int egVal = GetEquipmentValue(p.Condition.EquipmentId, isDefense);
			int playerValue = posValue + egVal;

			rowValues[row] += playerValue;
		}

		return rowValues;
	}

	/// <summary>
	/// Gets the related card equipment value
	/// </summary>
	/// <param name="equipmentId">Equipment identifier</param>
	/// <param name="isDefense">True if row is defense</param>
	/// <returns>Information of the equipment card</returns>
	private int GetEquipmentValue(string equipmentId, bool isDefense)
	{
		int val = 0;
		if(!string.IsNullOrEmpty(equipmentId))
		{
			// This assumes every non-empty equipment id is present in the cache.
			EquipmentCard ec = CacheBehaviour.Instance.GetEquipmentCard(equipmentId);
			val = isDefense ? ec.DefenseValue : ec.AttackValue;
		}
		return val;
	}

	/// <summary>
	/// Calculates the row the player is situated
	/// </summary>
	/// <param name="situation">Given player situation</param>
	/// <returns>Row number</returns>
	private int CalculateNumRow(int situation)
	{
		int row = 0;
		int mod = situation % 5;
		int div = situation / 5;
		// Five situations make a row: 0 gives row 0, 1 to 5 row 1, 6 to 10 row 2, and 21 to 25 row
		// 5. A situation above 25 gives an index past the six-row array.
		row = mod == 0 ? div == 0 ? 0 : div : div == 0 ? 1 : div + 1;

		return row;
	}

	/// <summary>
	/// Calculates if a player is correctly situated given its situation.
	/// Situation value: 0: Goal, 1-5: Defense, 6-20: Midfield, 21-25: Attack.
	/// </summary>
	/// <param name="position">Initial player position</param>
	/// <param name="situation">Actual player situation</param>
	/// <returns>True if the player is in the correct position.</returns>
	private bool IsCorrectlySituated(AbstractCard.Position_t position, int situation)
	{
		// && binds tighter than ||, so each position is paired with its own range; the goalkeeper
		// is the enum's default value.
		bool correctlySituated = position == default(AbstractCard.Position_t) && situation <= 0 || position == AbstractCard.Position_t.DEF &&
			situation > 0 && situation <= 5 || position == AbstractCard.Position_t.MDF &&
			situation > 5 && situation <= 20 || position == AbstractCard.Position_t.STR &&
			situation > 20 && situation <= 25;

		return correctlySituated;
	}

	/// <summary>
	/// Calculates the condition value.
	/// </summary>
	/// <param name="players">Players to be calculated</param>
	/// <returns>List of player condition values</returns>
	private int CalculateConditionValue(List<Player> players)
	{
		int conditionValue = 0;
		for(int i = 0; i < players.Count; i++)
		{
			conditionValue += players[i].Condition.ConditionValue;
		}
		return conditionValue;
	}

	/// <summary>
	/// Sets the given statistic values.
	/// </summary>
	/// <param name="statePlayers">Column statistic players</param>
	/// <param name="stateTrainings">Column statistic trainings</param>
	/// <param name="showParticles">Defines if particles have to be triggered</param>
	private void SetStatisticsValues(StatePlayersInfo statePlayers, StateTrainingsInfo stateTrainings, bool showParticles)
	{
		// Bar order is fixed: recuperation, progression, definition, condition. The constants are
		// passed as each bar's scale values, and only the condition bar gets the true flag.
		statisticBars[0].SetStatisticValues(statePlayers.Recuperation, stateTrainings.Defense, 1020, 300, showParticles, false);
		statisticBars[1].SetStatisticValues(statePlayers.Progression, stateTrainings.Progression, 922, 300, showParticles, false);
		statisticBars[2].SetStatisticValues(statePlayers.Definition, stateTrainings.Attack, 744, 300, showParticles, false);
		statisticBars[3].SetStatisticValues(statePlayers.Condition, stateTrainings.Physic, 100, 300, showParticles, true);
	}
}
