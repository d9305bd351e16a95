/*
 * Shows the packets button when the account has packets or when the button is marked for the
 * tutorial, and opens the packets scene on click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

/// <summary>
/// Packets button behaviour.
/// </summary>
public class PacketsButtonBehaviour : MonoBehaviour
{
	//----------------------------------------------------------------------------------------------

	[SerializeField]
	Image icon;

	[SerializeField]
	bool isTutorial;

	//----------------------------------------------------------------------------------------------
	#region MONOBEHAVIOUR
		
	void Start()
	{
		// Subscribes before the first visibility check. Deactivating the object in Start does not
		// run OnDestroy, so the handler stays subscribed and can show the button again later.
		Account.Instance.HasPacketsChange += OnUnopenPacketsChange;
		var shouldBeActive = isTutorial || Account.Instance.HasPackets;
		gameObject.SetActive(shouldBeActive);
	}

	void OnDestroy()
	{
		if (Account.Instance != null)
		{
			Account.Instance.HasPacketsChange -= OnUnopenPacketsChange;
		}
	}

	#endregion


	//----------------------------------------------------------------------------------------------
	#region PUBLIC METHODS

	public void OnClick()
	{
		ScenesManagerBehaviour.Instance.GoToPacketsScene();
	}

	/// <summary>
	/// Later changes depend on HasPackets alone; isTutorial is not checked here.
	/// </summary>
	void OnUnopenPacketsChange()
	{
		gameObject.SetActive(Account.Instance.HasPackets);
	}

	#endregion
}
