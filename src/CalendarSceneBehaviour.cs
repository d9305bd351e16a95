/*
 * Hides the shared loading popup once the calendar scene starts.
 */
using UnityEngine;

public class CalendarSceneBehaviour : MonoBehaviour {

// MONOBEHAVIOUR METHODS
	private void	Start () {
		LoadingPopupBehaviour.Instance.Hide(false);
	}
}
