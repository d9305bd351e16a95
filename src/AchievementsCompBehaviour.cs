/*
 * Loads the player's achievement progress from the backend when the component wakes, pairs it with
 * the cached list of achievement groups, and builds one button per group across the row parents.
 * Awake hides the object and sends the request. OnGetAchievementsDone fills per-group arrays that
 * use the same index as the cached group list, then creates the buttons. A button click uses that
 * index to swap the categories panel for the detail view of one category. Show and OnBackClicked
 * both return to the categories panel with the total progress and the last achievement id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
	===========================================================================
	CLASE AchievementsCompBehaviour
	===========================================================================
	Componente de gestión de la escena de Logro.
*/
public class AchievementsCompBehaviour : MonoBehaviour 
{
	/// <summary>
	/// Number of group buttons placed under one grid parent before the next parent is used.
	/// </summary>
	private const int BUTTONS_PER_ROW = 4;

	#region INSPECTOR VARIABLES

	[SerializeField] private AchievementCategoriesPanelBehaviour categoriesPanel;
	[SerializeField] private AchievementCategoryInfoBehaviour categoryInfo;
	/// <summary>
	/// One parent per row, so at most Length × BUTTONS_PER_ROW groups can get a button.
	/// </summary>
	[SerializeField] private RectTransform[] gridRectTransList;
	#endregion

	#region PRIVATE ATTRIBUTES
	// Categories
	private List<AchievementGroup> achievementsData;

	// Progress
	private int totalProgress;
	/// <summary>
	/// Stays null, and totalProgress stays 0, until a successful backend response arrives.
	/// </summary>
	private string lastAchievementId;

	/// <summary>
	/// Parallel to achievementsData: entry i holds the achieved count and the points of group i.
	/// </summary>
	private int[] groupProgress;
	private int[] groupPoints;

	// Buttons
	private List<AchievementGroupItemBehaviour> buttonList;

	// Achievements
	private Dictionary<string, object> achievementsProgress;

	#endregion

	#region UNITY CALLBACKS
	// Use this for initialization
	void Awake() 
	{
		Hide();

		// Created before the request so that OnDestroy and AddAchievementGroup always have a list
		// to work with.
		buttonList = new List<AchievementGroupItemBehaviour>();
		
		BackendRequests.GetAchievements(OnGetAchievementsDone);
	}

	private void OnDestroy()
	{
		// Detaches this component from every button it subscribed to.
		for (int i = 0; i < buttonList.Count; i++)
		{
			buttonList[i].OnClick -= OnAchievementButtonClicked;
		}
	}
	#endregion

	#region PUBLIC METHODS

	/*
	================
	Show
	================
	Muestra el componente
	*/
	public void Show()
    {
		gameObject.SetActive(true);

		categoryInfo.Hide();
		categoriesPanel.Show(totalProgress, lastAchievementId);
	}

	/*
	================
	Hide
	================
	Oculta el componente
	*/
	public void Hide() 
	{
		gameObject.SetActive(false);
	}

	#region HANDLERS

	/*
	================
	OnToggleChange
	================
	Evento disparado al cambiar a la escena de Logro
	*/
	public void OnToggleChange(bool value)
	{
		if (value)
			Show();
		else
			Hide();
	}

	/*
	================
	OnBackClicked
	================
	Evento disparado en el botón BACK
	*/
	public void OnBackClicked()
	{
		categoryInfo.Hide();
		categoriesPanel.Show(totalProgress, lastAchievementId);
	}

	#endregion

	#endregion

	#region PRIVATE METHODS
	private void OnGetAchievementsDone(bool success, object data)
	{
		if (success)
		{
			Dictionary<string, object> dataDictionary = (Dictionary<string, object>)data;
			achievementsProgress = (Dictionary<string, object>)dataDictionary["achievements"];
			lastAchievementId = (string)dataDictionary["lastAchievement"];

			List<object> achieveds = (List<object>)dataDictionary["achieveds"];
			List<object> points = (List<object>)dataDictionary["points"];


			achievementsData = CacheBehaviour.Instance.AchievementGroupList;

			groupPoints = new int[achievementsData.Count];
			groupProgress = new int[achievementsData.Count];
			// Reads points[i] and achieveds[i] by the cached group index, so the server lists must
			// have at least that many entries. For example, with three groups and achieveds [2, 0,
			// 5], groupProgress becomes [2, 0, 5] and totalProgress becomes 7.
			for (int i = 0; i < achievementsData.Count; i++)
			{
				groupPoints[i] = Convert.ToInt32(points[i]);
				groupProgress[i] = Convert.ToInt32(achieveds[i]);
				totalProgress += groupProgress[i];
			}

			AddAchievementGroups();
		}
		else
		{
			Dictionary<string, object> error = data as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError(0, error, null, ErrorHandler.auth_type.none);
		}
	}

	private void AddAchievementGroups()
	{
		for (int i = 0; i < achievementsData.Count; i++)
		{
			AddAchievementGroup(achievementsData[i], i);
		}
	}

	private void AddAchievementGroup(AchievementGroup groupData, int index)
	{
		// Worked example: index 3 gives gridIndex 0, the first row, and index 5 gives gridIndex 1,
		// the second row.
		int gridIndex = index / BUTTONS_PER_ROW;

		if (gridIndex < gridRectTransList.Length)
		{
			RectTransform gridParent = gridRectTransList[gridIndex];
			AchievementGroupItemBehaviour button = AchievementGroupItemBehaviour.InstantiateNew(groupData, index, gridParent);
			buttonList.Add(button);
			button.OnClick += OnAchievementButtonClicked;
			
		}
		else
		{
			// A group beyond the last grid parent gets no button; only an error is logged.
			Debug.LogError("Too many categories");
		}
	}

	/*
	================
	OnAchievementButtonClicked
	================
	Manda la descripción de la categoría pulsada y muestra la escena que muestra
	el progreso de los logros de esa misma categoría.
	*/
	private void OnAchievementButtonClicked(int index)
	{
		// The index delivered by the button's OnClick selects the group and its progress and
		// points from the parallel arrays.
		AchievementGroup achievementGroupData = achievementsData[index];

		categoriesPanel.Hide();
		categoryInfo.Show(achievementGroupData, groupProgress[index], groupPoints[index], achievementsProgress);
	}
	#endregion
}
