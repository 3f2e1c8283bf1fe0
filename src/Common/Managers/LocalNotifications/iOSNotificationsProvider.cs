/*
 * Implements ILocalNotificationsProvider without effect: initializing and cancelling do nothing,
 * IsAuthorized reports false, scheduling returns -1 instead of an id, and the opened-notification
 * data is an empty string.
 */
using System;
using UnityEngine;

namespace Common.Managers.LocalNotifications
{
	public class iOSNotificationsProvider : ILocalNotificationsProvider {
		public iOSNotificationsProvider()
		{
		}

		public void Initialize()
        {
		}

		public bool IsAuthorized()
		{
			return false;
		}

		public void CancelAllNotifications()
        {
        }

		public void CancelNotification(int id)
        {
			
		}

		public int ScheduleNotification(string callbackData, string name, string body, DateTime time)
        {
			return -1;
        }

		public string GetOpenedWithNotificationCallbackData()
		{
			return string.Empty;
		}
	}
}
