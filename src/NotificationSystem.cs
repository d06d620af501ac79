/*
 * When the Notifications preference is 1, initialises EasyMobile notifications and replaces any
 * pending ones with two reminders at 24 and 48 hours, each with independently chosen random
 * content. With the preference at any other value, pending reminders are cancelled instead. The
 * preference is read only in Start, so a change made in OptionsMenu takes effect the next time
 * this runs.
 */
using System;
using UnityEngine;
using EasyMobile;
using UnityEngine.SceneManagement;

public class NotificationSystem : MonoBehaviour
{
    [Serializable]
    public class MultiDimensionalInt
    {
        /// <summary>
        /// Element 0 is used as the title and element 1 as the body, so each entry needs at least
        /// two strings.
        /// </summary>
        public string[] messages;               
    }



    public MultiDimensionalInt[] notificationsArray;

    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.GetInt("Notifications") == 1)
        {
            Notifications.Init();

            if (Notifications.IsInitialized())
            {
                ScheduleLocalNotification();
            }
        }
        else
        {
            // Notifications are off: the ones an earlier session scheduled are cancelled too.
            Notifications.CancelAllPendingLocalNotifications();
        }
    }


    NotificationContent PrepareNotificationContent()
    {
        NotificationContent content = new NotificationContent();


        // The int overload of Random.Range excludes its upper bound, so this yields 0 to Length
        // inclusive, where Length is an extra slot for a personal message. With 3 entries, a roll
        // of 3 greets a registered player by name, and otherwise falls back to entry 2.
        int rndmIndex = UnityEngine.Random.Range(0, notificationsArray.Length + 1);

        if (rndmIndex == notificationsArray.Length)
        {
            if (PlayerPrefs.GetInt("HighScoreSubmit") == 1)
            {
                content.title = "Hey " + PlayerPrefs.GetString("HighScoreName");
                content.body = "Did you think that name much?";
            }
            else             
                rndmIndex = notificationsArray.Length - 1;            
            
        }

        // After the fallback the index is below Length, so the personal text is overwritten only
        // when it was not chosen.
        if (rndmIndex != notificationsArray.Length)
        {
            content.title = notificationsArray[rndmIndex].messages[0];
            content.body = notificationsArray[rndmIndex].messages[1];
        }

        content.categoryId = "notification.category.deneme";
        content.smallIcon = "ic_stat_jump";
        content.largeIcon = "ic_stat_jump";        

        return content;
    }

    //For Scheduled notifications
    void ScheduleLocalNotification()
    {
        // Clearing first keeps repeated starts from piling up duplicate reminders.
        Notifications.CancelAllPendingLocalNotifications();

        NotificationContent firstNotificationContent = PrepareNotificationContent();
        TimeSpan firstNotificationDelay    = new TimeSpan(24, 0, 0);

        Notifications.ScheduleLocalNotification(firstNotificationDelay, firstNotificationContent);

        NotificationContent secondNotificationContent = PrepareNotificationContent();
        TimeSpan secondNotificationDelay = new TimeSpan(48, 0, 0);

        Notifications.ScheduleLocalNotification(secondNotificationDelay, secondNotificationContent);
    }
}
