/*
 * Menu whose public methods each forward to the ScenesManagerBehaviour singleton to open the
 * manager, shop or finances scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ManageMenuBehaviour : MenuBehaviour
{
	public void GoToManagerScene(){
		ScenesManagerBehaviour.Instance.GoToManagerScene();
	}
	public void GoToShopScene(){
		ScenesManagerBehaviour.Instance.GoToShopScene();
	}
	public void GoToFinancesScene(){
		ScenesManagerBehaviour.Instance.GoToFinancesScene();
	}
}
