/*
 * Runs the startup scene that loads every asset bundle before logging in. Start hides the loading
 * popup, caches the localized progress messages and starts the download coroutine. It then checks
 * mDownloadFinished every frame and logs in once it is set. The coroutine waits for the asset
 * manager to be ready, adds one pending unit per bundle to mLoadProgress, and removes one unit as
 * each bundle finishes. When the count reaches zero, OnProgressChanged clears the label and sets
 * the flag.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadBundlesSceneBehaviour : MonoBehaviour
{
	[SerializeField] private UnityEngine.UI.Text progressLbl;


	const int NUM_DOWNLOADING_ASSETS_MESSAGES = 8;
	const string DOWNLOADING_ASSETS_MESSAGES_PREFIX = "downloading_assets_message_";
	string[] downloadingAssetsMessages;

	private bool mDownloadFinished = false;
	/// <summary>
	/// Counts the bundles still loading. Its onChange handler is the only place that sets
	/// mDownloadFinished.
	/// </summary>
	private InProgressObject mLoadProgress = new InProgressObject ();
	const double LOAD_TIMEOUT = 30.0;

	const string TIMEOUT_MESSAGE    = "timeout_msg";
	const string TIMEOUT_TITLE    = "timeout_title";
	
	private void Awake ()
	{
		// The handler is subscribed in Awake so it is in place before Start begins the download,
		// and OnDestroy removes it again.
		mLoadProgress.onChange += OnProgressChanged ;
	}
	
	private void OnDestroy ()
	{
		mLoadProgress.onChange -= OnProgressChanged;
	}
	
	private IEnumerator Start ()
	{
		LoadingPopupBehaviour.Instance.Hide();
		SetAssetsLoadingMessages ();
		CheckAppVersion();
		
		while (!mDownloadFinished)
		{
			yield return null;	
		}
		
		Account.Instance.Login(null);
	}
	
	private void CheckAppVersion()
	{
		// get the app version stored in the config file in the streaming asset bundles directory
		string streamingAssetVersion = ConfigAsset.Instance.GetVersion ();
		StartCoroutine (DownloadAssetBundles ());
	}
	
	private IEnumerator DownloadAssetBundles ()
	{
		bool timeOut = false;
		DateTime startTime = DateTime.Now;
		string timeoutTitle = Localization.Instance.Get(TIMEOUT_TITLE, Localization.StringModifier.TO_UPPER);
		string timeoutMsg = Localization.Instance.Get(TIMEOUT_MESSAGE);
		AssetManagerGD.Instance.Init ();
		// wait until assetBundles have been downloaded.
		DateTime currentTime;
		// Each wait loop shows a severe warning after LOAD_TIMEOUT (30) seconds. Choosing to
		// continue restarts the timer and allows another warning, and the other choice quits the
		// app. The timeOut flag stops the popup from being shown again every frame while it is
		// open.
		while (!AssetManagerGD.Instance.isReady)
		{
			currentTime = DateTime.Now;
			if (!timeOut)
			{
				if ((currentTime - startTime).TotalSeconds > LOAD_TIMEOUT)
				{
					timeOut = true;
					WarningPopupBehaviour.Instance.Show(timeoutTitle, timeoutMsg, WarningPopupBehaviour.warning_severity_t.severe_warning, new System.Action ( () =>
					                                          {
						timeOut = false;
						startTime = DateTime.Now;
					})
					                                    ,
					                                    new System.Action( () =>
					{
						Application.Quit ();
					}
					                                                      )
					                                   );

				}
			}
			yield return null;
		}

		string[] assetBundles = AssetManagerGD.Instance.Manifest.GetAllAssetBundles();
		// With 5 bundles the count starts at 5, and the fifth RemoveAnonymous brings it to 0,
		// which ends the scene's wait.
		mLoadProgress.AddAnonymous(assetBundles.Length);
		
		for (var i = 0; i < assetBundles.Length; i++)
		{
			// The messages cycle through the 8 localized texts. For example, bundle index 9 of 12
			// shows message 1 (9 % 8) followed by "10/12".
			progressLbl.text = downloadingAssetsMessages[i%NUM_DOWNLOADING_ASSETS_MESSAGES] + " " + (i+1) + "/" + assetBundles.Length;
			AssetManagerGD.Instance.LoadBundle(assetBundles[i]);
			// The timer restarts for each bundle, so the timeout measures the load time of a
			// single bundle rather than the whole run.
			startTime = DateTime.Now;
			while (!AssetManagerGD.Instance.IsBundleLoaded(assetBundles[i]))
			{
				currentTime = DateTime.Now;
				if (!timeOut)
				{
					if ((currentTime - startTime).TotalSeconds > LOAD_TIMEOUT)
					{
						timeOut = true;
						WarningPopupBehaviour.Instance.Show(timeoutTitle, timeoutMsg, WarningPopupBehaviour.warning_severity_t.severe_warning, new System.Action ( () =>
						                                          {
							timeOut = false;
							startTime = DateTime.Now;
						})
						                                    ,
						                                    new System.Action( () =>
						{
							Application.Quit ();
						}
						                                                      )
						                                   );
						
					}
				}
				yield return null;
			}

			mLoadProgress.RemoveAnonymous(1);
		}
	}
	
	private void SetAssetsLoadingMessages
		()
	{
		downloadingAssetsMessages = new string[NUM_DOWNLOADING_ASSETS_MESSAGES];
		for(int i=0; i<NUM_DOWNLOADING_ASSETS_MESSAGES; i++)
		{
			downloadingAssetsMessages[i] = 
				Localization.Instance.Get(DOWNLOADING_ASSETS_MESSAGES_PREFIX + i);
		}
	}
	
	private void OnProgressChanged (InProgressObject inProgress, int count)
	{
		if (count == 0)
		{
			progressLbl.text = "";
			mDownloadFinished = true;
		}
	}
}
