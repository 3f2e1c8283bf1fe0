/*
 * Declares the calls a platform's local notification service must offer the game, from setup and
 * permission checks to scheduling and cancelling notifications.
 */
using System;

namespace Common.Managers.LocalNotifications
{
    public interface ILocalNotificationsProvider
    {
        void Initialize();
        bool IsAuthorized();
        void CancelAllNotifications();
        void CancelNotification(int id);
        int ScheduleNotification(string callbackData, string name, string body, DateTime time);
        string GetOpenedWithNotificationCallbackData();
    }
}
