using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using GameSparks.Core;

/// <summary>
/// One day slot in the daily prize strip, showing either its on or its off object.
/// </summary>
public class DailyPrizeDayBehaviour : MonoBehaviour
{
	[SerializeField] private GameObject dayOn;
	[SerializeField] private GameObject dayOff;

	public void ToggleDay(bool toggle)
	{
		dayOn.SetActive(toggle);
		dayOff.SetActive(!toggle);
	}

}
/// <summary>
/// Daily login reward popup, one per scene set: it shows the reward, credits it to the account, and
/// calls back when closed.
/// </summary>
public class DailyPrizesPopupBehaviour : MonoBehaviour
{
	[SerializeField] private GameObject energyDrinksIcon;
	[SerializeField] private GameObject ticketsIcon;
	[SerializeField] private GameObject envelopeIcon;
	[SerializeField] private Image envelopeIconSprite;

	[SerializeField] private Text prizeAmount;

	[SerializeField] private Animator dailyPrizesAnimator;
	[SerializeField] private AnimationClip[] daysAnimations;
		
	private DailyPrizeDayBehaviour[] daysArray;
	private int currentDay;

	private Action mOnDone = null;
	private static DailyPrizesPopupBehaviour mInstance = null;
	public static DailyPrizesPopupBehaviour Instance
	{
		get
		{
			return mInstance;
		}
	}
	void Awake()
	{
		// A second copy destroys itself; the first hides itself and resets all day slots and
		// reward icons.
		if (mInstance == null) {

			mInstance = this;

			gameObject.SetActive(false);

			daysArray = GetComponentsInChildren<DailyPrizeDayBehaviour>();
			for (int i = 0; i < daysArray.Length; i++) {
				daysArray[i].ToggleDay(false);
			}
			energyDrinksIcon.SetActive(false);
			ticketsIcon.SetActive(false);
			envelopeIcon.SetActive(false);

		} else {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// The callback runs when the popup is accepted, or right away when there is no reward to show.
	/// </summary>
	public void CheckDailyPrizes(object data, Action onDone = null)
	{
		mOnDone = onDone;
		OnGetFidelizationDone(data);
	}

	public void OnGiftClicked()
	{
		AudioManager.Instance.PlayClickDailyPrize();
		PlayDayAnimation ();
	}

	public void OnAcceptClicked()
	{
		AudioManager.Instance.PlayAcceptDailyPrize();
		gameObject.SetActive(false);

		if(mOnDone != null)
		{
			mOnDone();
		}
	}

  private void OnGetFidelizationDone(object data)
  {
    Dictionary<string, object> dataDictionary = (Dictionary<string, object>)data;

    // The popup shows only when "reward" is a dictionary; a null or any other value skips straight
    // to the done callback.
    bool showPopup = dataDictionary["reward"] != null && dataDictionary["reward"].GetType() == typeof(Dictionary<string, object>);
    if(showPopup)
    {
      Dictionary<string, object> state = (Dictionary<string, object>)dataDictionary["state"];
      int numDays = Convert.ToInt32(state["numDays"]);
      // numDays counts the current day, so lighting slots 0 to numDays - 2 leaves today for the
      // gift animation. For example, numDays 3 lights two slots and plays animation index 2.
      SetCurrentDay(numDays - 1);

      Dictionary<string, object> reward = (Dictionary<string, object>)dataDictionary["reward"];
      int energyDrinks = Convert.ToInt32(reward["energyDrinks"]);
      int tickets = Convert.ToInt32(reward["tickets"]);

      Packet envelope = null;

      bool showEnvelope = reward["envelope"] != null && reward["envelope"].GetType() == typeof(Dictionary<string, object>);
      if (showEnvelope)
      {
      	Dictionary<string, object> packetDictionary = (Dictionary<string, object>)reward["envelope"];
        envelope = new Packet(packetDictionary);           
      }

      Reward r = null;

      // Energy drinks take priority over tickets; only one of them is shown and credited.
      if(energyDrinks > 0)
      {
        r = new Reward(energyDrinks, Reward.reward_t.ENERGY_DRINKS);         
      }
      else if(tickets > 0)
      {
        r = new Reward(tickets, Reward.reward_t.TICKETS);
      }

      // An envelope replaces the drinks or tickets reward, so neither of those is credited in that
      // case.
      if(envelope != null)
      {            
        SetPacketReward(envelope);
      }
      else
      {
        SetReward(r);
      }

      gameObject.SetActive(true);
      AudioManager.Instance.PlayOpenDailyPrize();
    }
    else if(mOnDone != null)
    {
      mOnDone();
    }
  }

	private void SetPacketReward(Packet packet)
	{
		// The envelope icon is looked up in the cache resources by the packet type name.
		Sprite sprite = CacheBehaviour.Instance.resourcesDictionary.Dictionary[packet.Type.ToString()];
		envelopeIconSprite.sprite = sprite;
		envelopeIcon.SetActive(true);
		Account.Instance.HasPackets = true;
	}

	private void SetReward(Reward reward)
	{
		// Credits the account as soon as the popup is filled, before the player presses accept.
		if(reward.Type == Reward.reward_t.ENERGY_DRINKS)
		{
			energyDrinksIcon.SetActive(true);
			Account.Instance.EnergyDrinks += reward.Quantity;
		}
		else if (reward.Type == Reward.reward_t.TICKETS)
		{
			ticketsIcon.SetActive(true);
			Account.Instance.Tickets += reward.Quantity;
		}
		prizeAmount.text = reward.Quantity.ToString();
	}

	private void SetCurrentDay(int day)
	{
		currentDay = day;
		for(int i = 0; i < currentDay; i++)
		{
			daysArray[i].ToggleDay(true);
		}
	}

	private void PlayDayAnimation()
	{
		string name = daysAnimations[currentDay].name;
		dailyPrizesAnimator.Play(name);
	}

}
