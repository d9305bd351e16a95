/*
 * Shows one notification popup with its title, message and a culture-specific day-and-month date,
 * plus up to two optional action buttons. The first instance to wake becomes the shared Instance;
 * later copies destroy themselves. Show stores the callbacks and shows only the buttons whose
 * callback is set. Action1 and Action2 run their stored callback, then hide the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NotificationPopupBehaviour : MonoBehaviour
{
	[SerializeField]
	private Text date;

	[SerializeField]
	private Text titleText;
	
	[SerializeField]
	private Text messageText;

	[SerializeField]
	private GameObject action1Button;

	[SerializeField]
	private UILocalize action1Text;

	[SerializeField]
	private GameObject action2Button;

	[SerializeField]
	private UILocalize action2Text;
	
	private static NotificationPopupBehaviour mInstance;
	
	private System.Action mOnAction1;
	private System.Action mOnAction2;
	
	private void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
			// Hiding here keeps the popup inactive until Show is called.
			Hide();
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	public static NotificationPopupBehaviour Instance
	{ 
		get
		{ 
			return mInstance;
		}
	}
	
	public void Show(BaseNotification notification, System.Action onAction1 = null, string action1Text = "", System.Action onAction2 = null, string action2Text = "")
	{			
		Title = notification.Title;
		Message = notification.Message;
		Date = notification.Date;

		SetAction1(onAction1, action1Text);
		SetAction2(onAction2, action2Text);

		gameObject.SetActive(true);
	}
	public void Hide() {
		gameObject.SetActive (false);
	}
	
	public void Action1()
	{
		if (mOnAction1 != null)
		{
			mOnAction1();	
		}

		// The popup hides even when no callback was set.
		Hide();
	}

	public void Action2()
	{
		if (mOnAction2 != null)
		{
			mOnAction2();	
		}
		
		Hide();
	}
	
	string Title
	{
		set
		{			
			titleText.text = value;
		}
	}
	
	string Message
	{
		set
		{			
			messageText.text = value;
		}
	}
	
	DateTime Date
	{
		set
		{			
			date.text = DateUtil.DayAndMonthCultureSpecific(value, Localization.Instance.CurrentCulture);
		}
	}

	private void SetAction1(System.Action onAction1, string text)
	{
		mOnAction1 = onAction1;
		action1Text.Key = text;
		// Visibility follows the callback, not the text, so a callback passed without text still
		// shows its button.
		action1Button.SetActive(mOnAction1 != null);
	}

	private void SetAction2(System.Action onAction2, string text)
	{
		mOnAction2 = onAction2;
		action2Text.Key = text;
		action2Button.SetActive(mOnAction2 != null);
	}
}
