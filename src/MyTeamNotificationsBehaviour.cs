/*
 * Shows the player's own team notifications one page at a time, building on the shared
 * notifications base. Paging and deletion ask the backend for the page in mPage.
 * GetNotificationsDone then rebuilds the list, recomputes the page count and sets the unread
 * count. AddNotifications turns each raw entry into a MyTeamNotification with a localized subject
 * and body and adds a list item for it. ReadAll and DeleteAll send one bulk request and, on
 * success, update the local state without fetching again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// My team notifications behaviour.
/// </summary>
public class MyTeamNotificationsBehaviour : BaseNotificationsBehaviour
{
	//----------------------------------------------------------------------------------------------
	#region MONOBEHAVIOUR

	void Awake()
	{
		GetMyNotifications();
	}

	#endregion


	//----------------------------------------------------------------------------------------------
	#region PUBLIC METHODS

	public void ReadAll()
	{
		// The request is sent only while this object is active; otherwise the call does nothing.
		if (gameObject.activeSelf)
		{
			BackendRequests.SetReadAllMyNotifications((success, data) =>
				{
					if (success)
					{
						// Mark all as readed on the list.
						foreach (MyTeamNotificationItemBehaviour item in mNotificationsList)
						{
							// Only the items loaded for this page are marked here; other pages get
							// their read state from the backend when they are fetched.
							item.Read = true;
						}

						NumUnread = 0;
					}
					else
					{
						var json = data as Dictionary<string, object>;
						ErrorHandler.Instance.ServerError(0, json);
					}
				});
		}
	}

	public void DeleteAll()
	{
		if (gameObject.activeSelf)
		{
			BackendRequests.DeleteAllMyNotifications((success, data) =>
			    {
			        if (success)
			        {
						Clear();

						// After everything is deleted, the view goes back to page 0 with one total
						// page and no unread notifications.
						Page = 0;
						TotalPages = 1;
						NumUnread = 0;
					}
					else
					{
						var json = data as Dictionary<string, object>;
						ErrorHandler.Instance.ServerError(0, json);
					}
				});
		}
	}

	public override void NotificationDeleted()
	{
		// When the list holds fewer than two items, the view moves back one page before fetching
		// again.
		if (mNotificationsList.Count < 2)
		{
			--Page;
		}

		GetMyNotifications();
	}

	public override void ShowPreviousPage()
	{
		--Page;
		GetMyNotifications();
	}

	public override void ShowNextPage()
	{
		++Page;
		GetMyNotifications();
	}

	#endregion


	//----------------------------------------------------------------------------------------------
	#region PROTECTED METHODS

	protected override void GetNotificationsDone(bool success, object data)
	{
		// Unity's null check skips the update if the component was destroyed before the response
		// arrived.
		if (this != null)
		{
			if (success)
			{
				var json = data as Dictionary<string, object>;
				var notifications = json["notifications"] as List<object>;
				ResetNotifications(notifications);

				// Paging.
				int itemsPerPage = Convert.ToInt32(json["itemsPerPage"]);
				int numNotifications = Convert.ToInt32(json["numNotifications"]);
				// Rounds the page count up, with at least one page. At 10 per page, 25
				// notifications give 24 / 10 + 1 = 3 pages, 20 give 2 and 0 gives 1.
				TotalPages = numNotifications <= 0 ? 1 : (numNotifications - 1) / itemsPerPage + 1;

				NumUnread = Convert.ToInt32(json["unread"]);
			}
			else
			{
				var json = data as Dictionary<string, object>;
				ErrorHandler.Instance.ServerError(0, json);
			}
		}
	}

	protected override void AddNotifications(List<object> notifications)
	{ 
		for (int i = 0; i < notifications.Count; ++i)
		{
			// Alternates by position within the page and is passed to each item as its row parity.
			bool even = i % 2 == 0;

			var item = notifications[i] as Dictionary<string, object>;

			var dataId = (Dictionary<string, object>)item["_id"];
			// The id string is stored under "$oid" inside the "_id" object.
			string id = (string)dataId["$oid"];

			// We have to localize the texts here because if the user changes the
			// language we won't be able to show the texts in the correct language.
			List<string> subjectParams = new List<string>();
			var plainSubjectParams = item["subjectParams"] as List<object>;
			if (plainSubjectParams != null)
			{
				// Each parameter is itself a localization key. It is translated first, and the
				// results become format arguments for the subject key.
				subjectParams = plainSubjectParams.ConvertAll(p => Localization.Instance.Get(p as string));
			}

			string subject = Localization.Instance.Get(item["subjectText"].ToString(), subjectParams.ToArray());

			List<string> bodyParams = new List<string>();
			var plainBodyParams = item["bodyParams"] as List<object>;
			if (plainBodyParams != null)
			{
				bodyParams = plainBodyParams.ConvertAll(p => Localization.Instance.Get(p as string));
			}

			string body = Localization.Instance.Get(item["bodyText"].ToString(), bodyParams.ToArray());


			// Date.
			double date = Convert.ToDouble(item["date"]);
			// The date arrives in milliseconds and DateUtil converts it to a DateTime.
			DateTime dateTime = DateUtil.DateFromMiliseconds(date);

			// Readed.
			bool read = (bool)item["read"];

			// Type.
			var type = (BaseNotification.Action_t)Convert.ToInt32(item["type"]);

			// Notification.
			var notification = new MyTeamNotification(id, subject, body, dateTime, read, type);

			AddNotification(notification, even);
		}
	}

	#endregion

	//----------------------------------------------------------------------------------------------
	#region PRIVATE METHODS

	void GetMyNotifications()
	{
		BackendRequests.GetMyNotifications(mPage, GetNotificationsDone);
	}

	void AddNotification(MyTeamNotification notification, bool even)
	{
		// Items are created under gridRectTrans with this behaviour passed in. A null result is
		// not added to the list.
		MyTeamNotificationItemBehaviour item = MyTeamNotificationItemBehaviour.InstantiateNew(notification, even, gridRectTrans, this);

		if (item != null)
		{
			mNotificationsList.Add(item);
		}
	}

	#endregion
}
