/*
 * Tints the three jersey images: chest, arms and detail. DrawJersey applies all of a Jersey's
 * colours at once, while each Change method recolours one part and leaves the others as they are.
 */
using UnityEngine;
using UnityEngine.UI;

public class JerseyVisualBehaviour : MonoBehaviour 
{
	#region editor fields
	[SerializeField] private Image chest;
	[SerializeField] private Image detail;
	[SerializeField] private Image arms;
	#endregion
	#region Public Methods
	public void DrawJersey(Jersey jersey)
	{
		chest.color = jersey.Chest.Color;
		arms.color = jersey.Arms.Color;
		detail.color = jersey.Detail.Color;
	}

	public void ChangeChestColor(Color color)
	{
		chest.color = color;
	}

	public void ChangeArmsColor(Color color)
	{
		arms.color = color;
	}

	public void ChangeDetailColor(Color color)
	{
		detail.color = color;
	}
	#endregion
}
