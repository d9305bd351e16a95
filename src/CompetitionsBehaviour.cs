/*
 * Menu whose public methods each forward to the ScenesManagerBehaviour singleton to open the
 * story, ranking or calendar scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CompetitionsBehaviour : MenuBehaviour
{
	public void GoToLegendsScene(){
		ScenesManagerBehaviour.Instance.GoToStoryScene();
	}
	public void GoToRankingScene(){
		ScenesManagerBehaviour.Instance.GoToRankingScene();
	}
	public void GoToCalendarScene(){
		ScenesManagerBehaviour.Instance.GoToCalendarScene();
	}
}
