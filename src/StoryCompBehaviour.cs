/*
 * Shows story progress on Start. Once the account's chapter index reaches the number of cached
 * chapters, it shows the finished panel. Otherwise it shows the current chapter's name, the
 * current trophy with its cup, and progress within the chapter.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Story comp behaviour.
/// </summary>
public class StoryCompBehaviour : MonoBehaviour 
{
	//----------------------------------------------------------------------------------------------
	#region MONOBEHAVIOUR

	void Start()
	{
		// A chapter index equal to the chapter count means no chapter is left.
		if (Account.Instance.StoryChapter >= CacheBehaviour.Instance.StoryChapters.Count)
		{
			storyFinished.SetActive(true);
			storyInProgress.SetActive(false);
		}
		else
		{
			storyFinished.SetActive(false);
			storyInProgress.SetActive(true);

			var chapter = CacheBehaviour.Instance.StoryChapters[Account.Instance.StoryChapter];
			// StoryTrophy indexes the chapter's trophy list and is also the count used in the
			// progress bar.
			var trophy = chapter.TrophiesList[Account.Instance.StoryTrophy];

			var chapterName = Localization.Instance.Get(chapter.Name1Line);
			for (int i = 0; i < chapterNameLabels.Length; i++)
			{
				chapterNameLabels[i].text = chapterName;
			}
			trophyNameLabel.text = Localization.Instance.Get(trophy.Name);
            
			// The cup sprite is looked up by the name of the trophy's type.
			cupImage.sprite = CacheBehaviour.Instance.storyCupsDictionary.Dictionary[trophy.Type.ToString()];

			int trophies = chapter.TrophiesList.Count;
			// Share of the chapter done: trophy index 2 in a chapter of 5 gives 0.4 and the label
			// "2 / 5".
			float progress = (float)Account.Instance.StoryTrophy / (float)trophies;
			progressBar.fillAmount = progress;
			progressBarLabel.text = Account.Instance.StoryTrophy + " / " + trophies;
		}
	}

	#endregion


	//----------------------------------------------------------------------------------------------
	#region PUBLIC METHODS

	public void OnPlayClicked()
	{
		ScenesManagerBehaviour.Instance.GoToStoryScene();
	}

	#endregion


	//----------------------------------------------------------------------------------------------
	#region PRIVATE VARIABLES

	[SerializeField]
	GameObject storyInProgress;

	[SerializeField]
	GameObject storyFinished;

	[SerializeField]
	TextMeshProUGUI[] chapterNameLabels;

	[SerializeField]
	Text trophyNameLabel;

	[SerializeField]
	Image cupImage;

	[SerializeField]
	Image progressBar;

	[SerializeField]
	Text progressBarLabel;

	#endregion
}
