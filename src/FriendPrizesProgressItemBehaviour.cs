/*
 * Drives one image's fill amount as a progress bar for friend prizes.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendPrizesProgressItemBehaviour : MonoBehaviour
{
	[SerializeField]
	private Image progressBar = null;

	private int progressValue;
	private int maxValue;
	
	/// <summary>
	/// Fill is progress over max, so 3 of 4 gives 0.75.
	/// </summary>
	public void SetProgressBar(float progressValue, float maxValue)
	{
		float val = progressValue / maxValue;
		progressBar.fillAmount = val;
	}

	public void SetFullProgressBar()
	{
		progressBar.fillAmount = 1;
	}

	public void ResetProgressBar()
	{
		progressBar.fillAmount = 0;
	}
}
