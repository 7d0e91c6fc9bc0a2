/*
 * Keeps a priority-sorted queue of NotificationData and shows at most one as current. Each frame,
 * Update closes the current toast if it expired or its alert time ran out, then takes the next
 * entry, closing and skipping expired ones, and refreshes the message and the Later button. Button
 * signals close the toast first and only then call OnAnswered or OnPostponed. A notification that
 * is removed, skipped, timed out or answered gets one OnClosed call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GolfNotification
{
    /// <summary>
    /// The toast layer over every page: one notification at a time, highest priority first. Toasts
    /// with answers show Accept / Decline (and Later when they can wait for the match end).
    /// </summary>
    public class NotificationsManager : UISharedObject
    {
        [SerializeField] private GameObject toastGo;
        [SerializeField] private Text tfMessage;
        [SerializeField] private GameObject answersGo;
        [SerializeField] private GameObject laterGo;
        [SerializeField] private Text tfAccept;
        [SerializeField] private Text tfDecline;
        [SerializeField] private Text tfLater;

        private List<NotificationData> queue = new List<NotificationData>();
        private NotificationData current;
        private float shownTime;

        public static NotificationsManager Instance
        {
            get { return UIManager.Instance.Get<NotificationsManager>(); }
        }

        public void EnqueueNotification(NotificationData notification)
        {
            // Equal priorities keep their arrival order.
            int index = queue.FindIndex(o => o.Priority < notification.Priority);
            if (index < 0)
                queue.Add(notification);
            else
                queue.Insert(index, notification);
        }

        public bool IsShowingNotificationOfType(NotificationType type)
        {
            return current != null && current.Type == type;
        }

        public void RemoveNotificationsOfType(NotificationType type)
        {
            // Collected before removal so each removed entry still receives OnClosed(false).
            List<NotificationData> removed = queue.FindAll(o => o.Type == type);
            queue.RemoveAll(o => o.Type == type);
            removed.ForEach(o => o.OnClosed(false));

            if (IsShowingNotificationOfType(type))
                Close(false);
        }

        void Update()
        {
            // An alert of zero or less never times out, so -1 keeps the toast up until it is
            // answered or expires.
            if (current != null && (current.IsExpired() || (current.Alert > 0f && Time.time - shownTime >= current.Alert)))
                Close(false);

            if (current == null)
                ShowNext();

            if (current != null)
            {
                // Refreshed each frame: a match start counts its seconds down.
                tfMessage.text = current.Message;
                // Re-evaluated each frame because CanPostpone can change while shown, as when an
                // invite's player leaves a match.
                laterGo.SetActive(current.CanPostpone);
            }
        }

        private void ShowNext()
        {
            while (current == null && queue.Count > 0)
            {
                NotificationData next = queue[0];
                queue.RemoveAt(0);
                if (next.IsExpired())
                {
                    next.OnClosed(false);
                    continue;
                }

                current = next;
                shownTime = Time.time;
                toastGo.SetActive(true);
                answersGo.SetActive(current.HasAnswers);
                tfAccept.text = LocalizationManager.Instance.GetLocaleString("menu_yes");
                tfDecline.text = LocalizationManager.Instance.GetLocaleString("menu_no");
                tfLater.text = LocalizationManager.Instance.GetLocaleString("menu_later");
                current.OnShown();
            }
        }

        private void Close(bool answered)
        {
            NotificationData closed = current;
            // Cleared before OnClosed runs, so a handler that enqueues or checks the current type
            // sees no toast showing.
            current = null;
            toastGo.SetActive(false);
            closed.OnClosed(answered);
        }

        public void Signal_OnAcceptRelease()
        {
            Answer(true);
        }

        public void Signal_OnDeclineRelease()
        {
            Answer(false);
        }

        public void Signal_OnLaterRelease()
        {
            // Ignores the tap unless the current toast can be postponed.
            if (current == null || !current.CanPostpone)
                return;

            NotificationData postponed = current;
            Close(true);
            postponed.OnPostponed();
        }

        private void Answer(bool accept)
        {
            if (current == null || !current.HasAnswers)
                return;

            NotificationData answered = current;
            Close(true);
            answered.OnAnswered(accept);
        }
    }
}
