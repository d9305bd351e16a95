/*
 * Main navigation button that opens and closes an animated menu with two submenus, routes each
 * menu entry through ChangeScene, and shows alert markers fetched from the backend. Once the
 * tutorial is finished, Start clears the markers and asks the backend for alerts and the unread
 * notification count; before that, the whole object stays hidden until EnableMenu. Alerts roll up
 * in two levels: lineup and trainings feed the my-team marker, and notifications, my-team and
 * quests feed the marker on the main button. A scene can register a pre-change action to run
 * before leaving, and Escape closes the config panel, goes to the start scene or quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System.Collections.Generic;
using System;

public class MenusButtonBehaviour : MonoBehaviour {

	[SerializeField] private Animator animator;
	[SerializeField] private Text notifications;

	[SerializeField] private string menu;
	[SerializeField] private string menuClose;

    [SerializeField] private string myTeamMenu;
    [SerializeField] private string myTeamMenuClose;

	[SerializeField] private string competitionsMenu;
	[SerializeField] private string competitionsMenuClose;

	[SerializeField] private GameObject buttonAlert;
	[SerializeField] private GameObject notificationsAlert;
	[SerializeField] private GameObject myTeamAlert;
	[SerializeField] private GameObject lineupAlert;
	[SerializeField] private GameObject trainingsAlert;
	[SerializeField] private GameObject questsAlert;

	private bool configEnabled = false;

	private bool mIsShowingMenu = false;
	private bool mIsShowingMyTeamMenu = false;
	private bool mIsShowingCompetitionsMenu = false;

	/// <summary>
	/// Single slot set by RegisterPreChangeSceneAction; it receives the navigation action and
	/// decides when to run it.
	/// </summary>
	private Action<Action> mPreChangeSceneAction = null;

  	
  	// alerts
  	private bool mNotificationsAlert = false;
  	private bool mQuestsAlert = false;
  	private bool mMyTeamAlert =  false;
  	private bool mLineupAlert = false;
  	private bool mTrainingsAlert = false;

	// Use this for initialization
	void Start () {
    if(Account.Instance.IsTutorialFinished)
    {
      DisableAlerts();
      BackendRequests.GetAlerts(OnGetAlertsDone);

      BackendRequests.CountUnreadNotifications(OnCountUnreadNotificationsDone);
    }
    else
    {
      gameObject.SetActive(false);
    }
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) { 
			// An open config panel takes priority: Escape only closes it and returns.
			if(configEnabled)
			{
				ConfigSceneBehaviour.Instance.Hide();
				configEnabled = false;
				return;
			}
				
			// Otherwise, Escape quits when the current scene is the start scene, and from any
			// other scene it returns to start, subject to GoToStart's checks.
			if(ScenesManagerBehaviour.Instance.CurrentScene.Equals(ScenesManagerBehaviour.Instance.StartScene))
				Application.Quit();
			else GoToStart();
		}
	}


	public void EnableMenu(){
		gameObject.SetActive(true);
	}
	/**
	 * Botones
	 */
	public void ButtonClick(){

       ToggleMenu();
	}

	public void NotificationsClick(){

		// Each click handler passes its scene name for the already-there check, plus a delegate
		// that performs the navigation.
		ChangeScene(ScenesManagerBehaviour.Instance.NotificationsScene, delegate {
			ScenesManagerBehaviour.Instance.GoToNotificationsScene();
		});
	}

	public void StartClick(){

		ChangeScene(ScenesManagerBehaviour.Instance.StartScene, delegate {
			ScenesManagerBehaviour.Instance.GoToStartScene();
		});
	}

    public void MyTeamClick()
    {

        ToggleMyTeamMenu();
    }
		
	public void AlbumClick(){
		
		ChangeScene(ScenesManagerBehaviour.Instance.AlbumScene, delegate {
			ScenesManagerBehaviour.Instance.GoToAlbumScene();
		});
	}
		

	public void SignedUpClick(){
		
		ChangeScene(ScenesManagerBehaviour.Instance.SignedUpScene, delegate {
			ScenesManagerBehaviour.Instance.GoToSignedUpScene();
		});
	}
        
	public void LineUpClick(){
		
		ChangeScene(ScenesManagerBehaviour.Instance.LineUpScene, delegate {
			ScenesManagerBehaviour.Instance.GoToLineUpScene();
		});
	}
	public void TrainingsClick(){
		
		ChangeScene(ScenesManagerBehaviour.Instance.TrainningScene, delegate {
			ScenesManagerBehaviour.Instance.GoToTrainningScene();
		});
	}
    public void FinancesClick()
    {

        ChangeScene(ScenesManagerBehaviour.Instance.StadiumsScene, delegate {
            ScenesManagerBehaviour.Instance.GoToStadiumsScene();
        });
    }

	public void CompetitionsClick(){

		ToggleCompetitionsMenu();
	}

	public void StoryClick(){
		
		ChangeScene(ScenesManagerBehaviour.Instance.StoryScene, delegate {
			ScenesManagerBehaviour.Instance.GoToStoryScene();
		});
	}	

	public void RankingClick(){
		
		ChangeScene(ScenesManagerBehaviour.Instance.RankingScene, delegate {
			ScenesManagerBehaviour.Instance.GoToRankingScene();
		});
	}	
		
	public void FriendlyClick(){
		
		ChangeScene(ScenesManagerBehaviour.Instance.FriendsScene, delegate {
			ScenesManagerBehaviour.Instance.GoToFriendsScene();
		});
	}	

	public void SuperCupClick(){
		
		ChangeScene(ScenesManagerBehaviour.Instance.SuperCupScene, delegate {
			ScenesManagerBehaviour.Instance.GoToSuperCupScene();
		});
	}	
		

	public void ManagerClick(){
		
		ChangeScene(ScenesManagerBehaviour.Instance.ManagerScene, delegate {
			ScenesManagerBehaviour.Instance.GoToManagerScene();
		});
	}	
		
	public void StoreClick(){
		
		ChangeScene(ScenesManagerBehaviour.Instance.ShopScene, delegate {
			ScenesManagerBehaviour.Instance.GoToShopScene();
		});
	}	
		
	
    public void ConfigClick()
    {
        // Marks the config panel as open so the next Escape hides it instead of navigating.
        configEnabled = true;
        HideMenu();

        ConfigSceneBehaviour.Instance.Show();

    }

	public void QuestsClick()
	{	
		ChangeScene(ScenesManagerBehaviour.Instance.QuestsScene, delegate {
			ScenesManagerBehaviour.Instance.GoToQuestsScene();
		});
	}
		
    public void QuitClick()
    {
        // Confirming quits the application; the cancel delegate is empty, so cancelling does
        // nothing here.
        WarningPopupBehaviour.Instance.Show(Localization.Instance.Get("quit", Localization.StringModifier.TO_UPPER), Localization.Instance.Get("quit_msg"), 
            WarningPopupBehaviour.warning_severity_t.warning, delegate() {
            Application.Quit();
        }, delegate() {
        });
    }

	public void CreateCrestClick()
	{
		
		ChangeScene(ScenesManagerBehaviour.Instance.CreateCrestScene, delegate {
			ScenesManagerBehaviour.Instance.GoToCreateCrestScene();
		});
	}

	public void RegisterPreChangeSceneAction(Action<Action> preChangeSceneAction)
	{
		// Replaces any earlier action; passing null restores direct navigation in ChangeScene.
		mPreChangeSceneAction = preChangeSceneAction;
	}

	public void RefreshAlerts()
	{
		BackendRequests.GetAlerts(OnGetAlertsDone);
	}

	public void ClearTrainingAlerts()
	{
		// Clearing goes through the property so that the my-team and main markers are recomputed.
		TrainingsAlert = false;
	}

	public void ClearNotificationAlerts()
	{
		NotificationsAlert = false;
	}

	public void ClearQuestsAlerts()
	{
		QuestsAlert = false;
	}

    public int Notifications
    {
        set
        {
            notifications.text = value.ToString();
        }
    }
	private bool ButtonAlert
	{
		set
		{
			buttonAlert.SetActive(value);
		}
	}
	
	private bool NotificationsAlert
	{
		get
		{
			return mNotificationsAlert;
		}
		set
		{
			mNotificationsAlert = value;
			notificationsAlert.SetActive(mNotificationsAlert);
			// Recomputed from all three fields, so the main marker stays lit while any of them is
			// true. For example, clearing notifications leaves it on if quests is still set.
			ButtonAlert = mNotificationsAlert || mMyTeamAlert || mQuestsAlert;
		}
	}

	private bool QuestsAlert
	{
		get
		{
			return mQuestsAlert;
		}
		set
		{
			mQuestsAlert = value;
			questsAlert.SetActive(mQuestsAlert);
			ButtonAlert = mNotificationsAlert || mMyTeamAlert || mQuestsAlert;
		}
	}

	private bool MyTeamAlert
	{
		get
		{
			return mMyTeamAlert;
		}
		set
		{
			mMyTeamAlert = value;
			myTeamAlert.SetActive(mMyTeamAlert);
			ButtonAlert = mNotificationsAlert || mMyTeamAlert || mQuestsAlert;
		}
	}

	private bool LineupAlert
	{
		get
		{
			return mLineupAlert;
		}
		set
		{
			mLineupAlert = value;
			lineupAlert.SetActive(mLineupAlert);
			// Feeds the my-team level, which in turn refreshes the main marker; trainings true
			// with lineup false still lights both.
			MyTeamAlert = mLineupAlert || mTrainingsAlert;
		}
	}

	private bool TrainingsAlert
	{
		get
		{
			return mTrainingsAlert;
		}
		set
		{
			mTrainingsAlert = value;
			trainingsAlert.SetActive(mTrainingsAlert);
			MyTeamAlert = mLineupAlert || mTrainingsAlert;
		}
	}

	private void ToggleMenu()
	{
		if(mIsShowingMenu) {
			HideMenu();
		} else {
			ShowMenu();
		}
	}

	/// <summary>
	/// Opening or closing the main menu also resets both submenu flags.
	/// </summary>
	private void ShowMenu()
	{
		animator.Play(menu);
		mIsShowingMenu = true;
        mIsShowingMyTeamMenu = false;
		mIsShowingCompetitionsMenu = false;
	}

	private void HideMenu()
	{
		animator.Play(menuClose);
		mIsShowingMenu = false;
        mIsShowingMyTeamMenu = false;
		mIsShowingCompetitionsMenu = false;
	}

    private void ToggleMyTeamMenu()
    {
        if (mIsShowingMyTeamMenu)
        {
            HideMyTeamMenu();
        }
        else
        {
            ShowMyTeamMenu();
        }
    }

    private void ShowMyTeamMenu()
    {
        // Opening one submenu marks the other closed, so at most one submenu flag is true; the
        // main menu flag is left as it is.
        animator.Play(myTeamMenu);
        mIsShowingMyTeamMenu = true;
		mIsShowingCompetitionsMenu = false;
    }

    private void HideMyTeamMenu()
    {
        animator.Play(myTeamMenuClose);
        mIsShowingMyTeamMenu = false;
		mIsShowingCompetitionsMenu = false;
    }

	private void ToggleCompetitionsMenu()
	{
		if(mIsShowingCompetitionsMenu) {
			HideCompetitionsMenu();
		} else {
			ShowCompetitionsMenu();
		}
	}

	private void ShowCompetitionsMenu()
	{
		animator.Play(competitionsMenu);
		mIsShowingCompetitionsMenu = true;
		mIsShowingMyTeamMenu = false;
	}

	private void HideCompetitionsMenu()
	{
		animator.Play(competitionsMenuClose);
		mIsShowingCompetitionsMenu = false;
		mIsShowingMyTeamMenu = false;
	}

	private void ChangeScene(string sceneName, Action changeSceneAction)
	{
		// Choosing the scene that is already active only closes the menu. Otherwise, a registered
		// pre-change action gets the navigation delegate and decides whether and when to call it;
		// without one, the navigation runs right away.
		if (!SceneManager.GetActiveScene ().name.Equals (sceneName)) {
			if (mPreChangeSceneAction != null) {
				mPreChangeSceneAction (changeSceneAction);
			} else if (changeSceneAction != null) {
				changeSceneAction ();
			}
		}else{
			HideMenu();
		}

	}

	private void GoToStart()
	{
		// Ignored while the loading popup is showing or before the tutorial is finished.
		if(!LoadingPopupBehaviour.Instance.IsShowing && Account.Instance.IsTutorialFinished)
		    ChangeScene(ScenesManagerBehaviour.Instance.StartScene, delegate {
			    ScenesManagerBehaviour.Instance.GoToStartScene();
		    });
	}
	private void OnCountUnreadNotificationsDone(bool success, object data)
	{
		if(success)
		{
			Dictionary<string, object> dataDictionary = data as Dictionary<string, object>;
			int myTeam = Convert.ToInt32(dataDictionary["myTeam"]);
			int friends = Convert.ToInt32(dataDictionary["friends"]);
			int generic = Convert.ToInt32(dataDictionary["generic"]);
			// The badge shows the sum of the three categories; for example, 2 my-team, 1 friends
			// and 4 generic give 7. On failure, the count is left unchanged.
			Notifications = myTeam + friends + generic;
		}
	}

	private void OnGetAlertsDone(bool success, object data)
	{
		Dictionary<string, object> dataDictionary = data as Dictionary<string, object>;
		if(success)
		{
			// Each value must be a boxed bool, since the cast unboxes. Every setter recomputes the
			// roll-ups from the current fields, so the order of these four lines does not change
			// the final markers.
			NotificationsAlert = (bool)dataDictionary["notifications"];
			LineupAlert = (bool)dataDictionary["players"];
			TrainingsAlert = (bool)dataDictionary["trainings"];
			QuestsAlert = (bool)dataDictionary["quest"];
		}else{
			ErrorHandler.Instance.ServerError(0, dataDictionary, null, ErrorHandler.auth_type.none);
		}
	}

	private void DisableAlerts()
	{
		// Writes the marker objects directly and leaves the alert flags untouched; the flags start
		// false.
		buttonAlert.SetActive(false);
		notificationsAlert.SetActive(false);
		myTeamAlert.SetActive(false);
		lineupAlert.SetActive(false);
		trainingsAlert.SetActive(false);
		questsAlert.SetActive(false);
	}
}
