// Stand-in for EasyMobile's device services: local notifications kept as pending, printed as they are scheduled
// or cancelled, a blank screenshot (there is no renderer) and a printed share sheet.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EasyMobile
{
    public class NotificationContent
    {
        public string title, body, categoryId, smallIcon, largeIcon;
    }

    public static class Notifications
    {
        static bool initialized;
        static readonly List<NotificationContent> pending = new List<NotificationContent>();

        public static void Init() => initialized = true;
        public static bool IsInitialized() => initialized;

        public static void CancelAllPendingLocalNotifications()
        {
            if (pending.Count > 0)
                Console.WriteLine(pending.Count + " pending notifications cancelled");
            pending.Clear();
        }

        public static void ScheduleLocalNotification(TimeSpan delay, NotificationContent content)
        {
            pending.Add(content);
            Console.WriteLine("Notification in " + delay.TotalHours + " h: " + content.title + " / " + content.body);
        }
    }

    public static class Sharing
    {
        public static Texture2D CaptureScreenshot() => new Texture2D(Screen.width, Screen.height);

        public static void ShareTexture2D(Texture2D texture, string filename, string message) =>
            Console.WriteLine("Share sheet: " + filename + " - " + message);
    }
}
