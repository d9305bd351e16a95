/*
 * Renders one lineup statistic as a filled bar with an optional number label. Its overloads take a
 * value and maximum, a raw fill fraction, or a combined player and training value.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineUpStatisticsBehaviour : MonoBehaviour
{
	[SerializeField]
	private int maxValue;
	[SerializeField]
	private Text valueLabel;
	[SerializeField]
	private Image valueBar;

	[SerializeField]
	private ParticleSystem incrementParticles;

	# region Public Methods

	public void SetStatisticValues (int value, int max)
	{
		valueLabel.text = value.ToString();
		float normalizedValue = (float)value / (float)max;
		valueBar.fillAmount = normalizedValue;
	}

	public void SetStatisticValues (float value)
	{
		valueBar.fillAmount = value;
	}

	/// <summary>
	/// Example: players 600 and trainings 150 give halves 300 and 75, so the label reads 375. With
	/// maxima 1020 and 300 the fill is about 0.294 + 0.25 = 0.544, shown as 54 when isPercent is
	/// set.
	/// </summary>
	public void SetStatisticValues(int valuePlayers, int valueTrainings, int maxPlayers, int maxTrainings, bool showParticles, bool isPercent = false)
	{
		// Each stat value has two parts:
		// * From the players: the value sum of all players multiplied by 0.5
		// * From the trainings: the value from the trainings multiplied by 0.5
		int valuePlayerHalf = Mathf.RoundToInt(valuePlayers * .5f);
		int valueTrainingHalf = Mathf.RoundToInt(valueTrainings * .5f);
		int v = valuePlayerHalf + valueTrainingHalf;
		float playersPercentage = (float)valuePlayerHalf / (float)maxPlayers;
		float trainingPercentage = (float)valueTrainingHalf / (float)maxTrainings;
		float finalPercentage = playersPercentage + trainingPercentage;
		float initialPercentage = valueBar.fillAmount;
		valueBar.fillAmount = finalPercentage;
		if(valueLabel != null) {
			valueLabel.text = isPercent ? Mathf.RoundToInt(finalPercentage * 100).ToString() : v.ToString();
		}
		if(showParticles && incrementParticles != null) {
			// Particles play only when the bar already had a nonzero fill and the fill changed, so
			// the first fill from zero stays quiet.
			if(initialPercentage != 0 && initialPercentage != finalPercentage) {
				incrementParticles.Play();
			}
		}
	}

	# endregion
}
