using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Moves between the game's scenes and remembers where the player came from. The match scenes
/// (game and post-game) don't change LastScene, so after a match it still names the scene the
/// match was entered from.
/// </summary>
public class ScenesManagerBehaviour : MonoBehaviour {

	private static ScenesManagerBehaviour mInstance;

	public static ScenesManagerBehaviour Instance {
		get { return mInstance; }
	}

	public string LoginScene { get { return "LoginScene"; } }
	public string StartScene { get { return "StartScene"; } }
	public string AlbumScene { get { return "AlbumScene"; } }
	public string SignedUpScene { get { return "SignedUpScene"; } }
	public string LineUpScene { get { return "LineUpScene"; } }
	public string TrainningScene { get { return "TrainningScene"; } }
	public string StadiumsScene { get { return "StadiumsScene"; } }
	public string StoryScene { get { return "StoryScene"; } }
	public string RankingScene { get { return "RankingScene"; } }
	public string CalendarScene { get { return "CalendarScene"; } }
	public string FriendsScene { get { return "FriendsScene"; } }
	public string SuperCupScene { get { return "SuperCupScene"; } }
	public string ManagerScene { get { return "ManagerScene"; } }
	public string ShopScene { get { return "ShopScene"; } }
	public string FinancesScene { get { return "FinancesScene"; } }
	public string QuestsScene { get { return "QuestsScene"; } }
	public string NotificationsScene { get { return "NotificationsScene"; } }
	public string CreateCrestScene { get { return "CreateCrestScene"; } }
	public string PacketsScene { get { return "PacketsScene"; } }
	public string CreditsScene { get { return "CreditsScene"; } }
	public string PreGameScene { get { return "PreGameScene"; } }
	public string GameScene { get { return "GameScene"; } }
	public string PostGameScene { get { return "PostGameScene"; } }

	/// <summary>
	/// The scene each step of the forced tutorial leads to, by the tutorial progress reached. The pre-game
	/// and post-game steps (4, 5) need the match the story scene stores, so a login there resumes at the
	/// story's match or at the envelopes the post-game leads to.
	/// </summary>
	private string[] TutorialScenes {
		get {
			return new string[] { CreateCrestScene, LineUpScene, TrainningScene, StoryScene, StoryScene,
				PacketsScene, PacketsScene, PacketsScene, SignedUpScene, StartScene };
		}
	}

	private string mLastScene = "";

	public string CurrentScene {
		get { return SceneManager.GetActiveScene().name; }
	}

	public string LastScene {
		get { return mLastScene; }
	}

	private void Awake() {
		if (mInstance == null) {
			mInstance = this;
		} else {
			Destroy(gameObject);
		}
	}

	public string GetCurrentScene() {
		return CurrentScene;
	}

	public void GoBack() {
		GoToScene(string.IsNullOrEmpty(mLastScene) ? StartScene : mLastScene);
	}

	public void GoToLoginScene() { GoToScene(LoginScene); }
	public void GoToStartScene() { GoToScene(StartScene); }
	public void GoToAlbumScene() { GoToScene(AlbumScene); }
	public void GoToSignedUpScene() { GoToScene(SignedUpScene); }
	public void GoToLineUpScene() { GoToScene(LineUpScene); }
	public void GoToTrainningScene() { GoToScene(TrainningScene); }
	public void GoToStadiumsScene() { GoToScene(StadiumsScene); }
	public void GoToStoryScene() { GoToScene(StoryScene); }
	public void GoToRankingScene() { GoToScene(RankingScene); }
	public void GoToCalendarScene() { GoToScene(CalendarScene); }
	public void GoToFriendsScene() { GoToScene(FriendsScene); }
	public void GoToSuperCupScene() { GoToScene(SuperCupScene); }
	public void GoToManagerScene() { GoToScene(ManagerScene); }
	public void GoToShopScene() { GoToScene(ShopScene); }
	// Finances lead to the stadiums scene, as the menu's finances button does.
	public void GoToFinancesScene() { GoToScene(StadiumsScene); }
	public void GoToQuestsScene() { GoToScene(QuestsScene); }
	public void GoToNotificationsScene() { GoToScene(NotificationsScene); }
	public void GoToCreateCrestScene() { GoToScene(CreateCrestScene); }
	public void GoToPacketsScene() { GoToScene(PacketsScene); }
	public void GoToCreditsScene() { GoToScene(CreditsScene); }
	public void GoToPreGameScene() { GoToScene(PreGameScene); }
	public void GoToGameScene() { GoToScene(GameScene); }
	public void GoToPostGameScene() { GoToScene(PostGameScene); }

	/// <summary>
	/// Goes to the scene of the tutorial step the player has reached.
	/// </summary>
	public void GoToNextTutorialScene() {
		int progress = Mathf.Clamp(Account.Instance.TutorialProgressLocal, 0, TutorialScenes.Length - 1);
		GoToScene(TutorialScenes[progress]);
	}

	private void GoToScene(string scene) {
		string current = CurrentScene;
		if (current != GameScene && current != PostGameScene && scene != GameScene && scene != PostGameScene) {
			mLastScene = current;
		}
		SceneManager.LoadScene(scene);
	}
}
