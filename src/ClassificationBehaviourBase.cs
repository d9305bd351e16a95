/*
 * Abstract panel base whose Show and Hide toggle its GameObject; subclasses fill themselves from a
 * competition-status dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class ClassificationBehaviourBase : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public abstract void Init(Dictionary<string, object> competitionStatus);
}
