/*
 * Hides the shared loading popup once this scene starts running.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChampionsSceneBehaviour : MonoBehaviour 
{
	#region Monobehaviour implementation
	void Start () 
	{
		LoadingPopupBehaviour.Instance.Hide ();
	}
	#endregion
}
