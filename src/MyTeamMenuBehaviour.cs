/*
 * Menu whose public methods each forward to the ScenesManagerBehaviour singleton to open the
 * lineup, album, training, finances or signed-up scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MyTeamMenuBehaviour : MenuBehaviour
{
	public void GoToLineUpScene(){
		ScenesManagerBehaviour.Instance.GoToLineUpScene();
	}
	public void GoToAlbumScene(){
		ScenesManagerBehaviour.Instance.GoToAlbumScene();
	}
	public void GoToTrainningScene(){
		ScenesManagerBehaviour.Instance.GoToTrainningScene();
	}
	public void GoToFinancesScene(){
        ScenesManagerBehaviour.Instance.GoToFinancesScene();
	}
    public void GoToSignedUpScene()
    {
        ScenesManagerBehaviour.Instance.GoToSignedUpScene();
    }
}
