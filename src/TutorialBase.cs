using UnityEngine;

/// <summary>
/// Only pages active at this point are found, in hierarchy order, which sets the page order.
/// </summary>
public abstract class TutorialBase : MonoBehaviour 
{
	private int currentPage;
	private int numPages;

    /// <summary>
    /// This is the way to change if we want a forced tutorial or an on demand one. 
    /// If your tutorial needs to load a scene don't use both types.
    /// </summary>
	public enum tutorial_t
	{
		forced,
		on_demand
	}

    GameObject[] tutorialPages;

    /// <summary>
    /// Fills this Tutorial children pages
    /// </summary>
	protected void Awake()
	{
		var components = GetComponentsInChildren<TutorialPageBehaviour>();
		this.numPages = components.Length;

		tutorialPages = new GameObject[this.numPages];

		for(int i = 0; i < tutorialPages.Length; i++) 
		{
			tutorialPages[i] = components[i].gameObject;
			// All pages start hidden; Show reveals only the current one.
			tutorialPages[i].SetActive(false);
		}

		this.currentPage = 0;
	}

	public void Show()
	{
		gameObject.SetActive(true);

		// currentPage survives Hide, so reopening resumes the last page viewed. Needs at least one
		// page.
		tutorialPages[this.currentPage].SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnPreviousButtonClicked()
	{
		if (this.currentPage > 0) {
			this.tutorialPages[this.currentPage].SetActive(false);
			this.currentPage--;

			this.tutorialPages[this.currentPage].SetActive(true);
		}
	}

	public void OnNextButtonClicked()
	{
		if (this.currentPage < this.numPages - 1) {
			this.tutorialPages[this.currentPage].SetActive(false);
			this.currentPage++;

			this.tutorialPages[this.currentPage].SetActive(true);
		}
	}

	public void Close()
	{
		this.Hide();
	}

}
