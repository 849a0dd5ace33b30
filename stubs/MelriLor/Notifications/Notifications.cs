// Stand-in for MelriLor.Notifications (the maker's notifications library, not present): local notifications kept in a list, push registration recorded.
using System;
using System.Collections.Generic;

namespace MelriLor.Notifications
{
    /// <summary>
    /// A local notification, built with LocalNotification.Builder.
    /// </summary>
    public class LocalNotification
    {
        /// <summary>Identifier; scheduling again with the same id replaces the earlier one.</summary>
        public int ID { get; private set; }

        /// <summary>Name of the small icon.</summary>
        public string Icon { get; private set; }

        /// <summary>Title text.</summary>
        public string Title { get; private set; }

        /// <summary>Body text.</summary>
        public string Message { get; private set; }

        /// <summary>When it fires (UTC).</summary>
        public DateTime ScheduledTime { get; private set; }

        /// <summary>Icon badge number set when it fires.</summary>
        public int BadgeNumber { get; private set; }

        /// <summary>
        /// Builds a LocalNotification field by field.
        /// </summary>
        public class Builder
        {
            private readonly LocalNotification m_notification = new LocalNotification();

            /// <summary>Sets the id.</summary>
            public Builder SetID(int id)
            {
                m_notification.ID = id;
                return this;
            }

            /// <summary>Sets the icon name.</summary>
            public Builder SetIcon(string icon)
            {
                m_notification.Icon = icon;
                return this;
            }

            /// <summary>Sets the title.</summary>
            public Builder SetTitle(string title)
            {
                m_notification.Title = title;
                return this;
            }

            /// <summary>Sets the body text.</summary>
            public Builder SetMessage(string message)
            {
                m_notification.Message = message;
                return this;
            }

            /// <summary>Sets when it fires (UTC).</summary>
            public Builder SetScheduledTime(DateTime utcTime)
            {
                m_notification.ScheduledTime = utcTime;
                return this;
            }

            /// <summary>Sets the badge number.</summary>
            public Builder SetBadgeNumber(int badge)
            {
                m_notification.BadgeNumber = badge;
                return this;
            }

            /// <summary>The notification built.</summary>
            public LocalNotification Build()
            {
                return m_notification;
            }
        }
    }

    /// <summary>
    /// The device's local notifications: the scheduled ones are kept in a list.
    /// </summary>
    public class LocalNotifications
    {
        private static LocalNotifications s_instance;

        private readonly List<LocalNotification> m_scheduled = new List<LocalNotification>();

        /// <summary>The single instance.</summary>
        public static LocalNotifications Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new LocalNotifications();
                }
                return s_instance;
            }
        }

        /// <summary>The scheduled notifications (stand-in only).</summary>
        public List<LocalNotification> Scheduled
        {
            get { return m_scheduled; }
        }

        /// <summary>The application icon's badge number (stand-in only).</summary>
        public int BadgeNumber { get; private set; }

        /// <summary>Schedules a notification, replacing one with the same id.</summary>
        public void ScheduleNotification(LocalNotification notification)
        {
            CancelNotification(notification.ID);
            m_scheduled.Add(notification);
        }

        /// <summary>Removes the scheduled notification with this id.</summary>
        public void CancelNotification(int id)
        {
            m_scheduled.RemoveAll(n => n.ID == id);
        }

        /// <summary>Sets the application icon's badge number.</summary>
        public void SetApplicationIconBadgeNumber(int number)
        {
            BadgeNumber = number;
        }
    }

    /// <summary>
    /// Push-notification registration: the request is recorded; no OS is here to answer it.
    /// </summary>
    public class PushNotifications
    {
        private static PushNotifications s_instance;

        /// <summary>The single instance.</summary>
        public static PushNotifications Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new PushNotifications();
                }
                return s_instance;
            }
        }

        /// <summary>Raised with the push token once the device is registered.</summary>
        public event Action<string> DeviceRegistered;

        /// <summary>Raised with the error when registration fails.</summary>
        public event Action<string> DeviceRegistrationError;

        /// <summary>How many times registration was asked for (stand-in only).</summary>
        public int RegisterRequests { get; private set; }

        /// <summary>Asks the OS to register the device for push notifications.</summary>
        public void RegisterDevice()
        {
            RegisterRequests++;
        }
    }
}
