namespace GolfNotification
{
    /// <summary>
    /// One toast in the NotificationsManager queue. Higher priorities show first; alert is how many
    /// seconds the toast stays up by itself (-1: until answered).
    /// </summary>
    public abstract class NotificationData
    {
        public NotificationType Type { get; protected set; }
        public int Priority { get; protected set; }
        public float Alert { get; protected set; }

        public abstract string Message { get; }

        /// <summary>
        /// Accept and decline buttons; Later is offered when CanPostpone.
        /// </summary>
        public virtual bool HasAnswers { get { return false; } }
        public virtual bool CanPostpone { get { return false; } }

        public virtual bool IsExpired() { return false; }
        public virtual void OnShown() { }
        public virtual void OnAnswered(bool accept) { }
        public virtual void OnPostponed() { }

        /// <summary>
        /// The toast left the screen or the queue, answered or not.
        /// </summary>
        public virtual void OnClosed(bool answered) { }

        protected static string UserName(string userId)
        {
            FriendData friend = FriendsManager.Instance.UserFriends.GetFriendData(userId);
            if (friend != null)
                return friend.CoreDetails.DisplayName;

            UserData stranger = StrangerUsersManager.Instance.GetDataForUser(userId);
            return stranger != null ? stranger.CoreDetails.DisplayName : string.Empty;
        }
    }
}
