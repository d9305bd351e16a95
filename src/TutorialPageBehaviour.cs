using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Each of the pages in a tutorial should have this component
/// </summary>
public class TutorialPageBehaviour : MonoBehaviour 
{
    /// <summary>
    /// This is the way to change if we want a forced tutorial or an on demand one. 
    /// If your tutorial needs to load a scene don't mix  both types in the same tutorial.
    /// </summary>
	[SerializeField] private TutorialBase.tutorial_t tutorialType;
}
