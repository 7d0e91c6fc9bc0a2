// Stand-in for the Mit_Facebook SDK wrapper: sign-in answers with the made-up user the host was started with.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Mit_Facebook
{
    public abstract class FacebookManager : MonoBehaviour
    {
        public static class Utils
        {
            public enum InitializationResult
            {
                Success,
                FailedForEncriptionKey,
                FailedForMissingKey
            }

            public enum LoginResult
            {
                Success,
                Cancelled,
                FailedWithError,
                FailedWithParsingErrorOnTokenExpiration
            }
        }

        public class Details
        {
            public string Gender = string.Empty;
            public string Birthday = string.Empty;
            public string Email = string.Empty;
        }

        // Host settings: the Facebook user id sign-in answers with (none: the user cancels), and the
        // friend ids the invite dialog answers with (none: the user cancels).
        public static string StandInUserId;
        public static List<string> StandInInviteIds = new List<string>();

        private const string k_savedUserId = "fb_standin_user";

        protected static FacebookManager instance;

        private string feedPageLink;
        private string feedLinkName;
        private string feedPictureLink;
        private int requestCount;

        public bool IsInitialized { get; private set; }

        public bool IsLoggedIn { get; private set; }

        public string UserId { get; private set; }

        // The stand-in's token is the user id, so the server stand-in can tell Facebook users apart.
        public string TokenForBusiness { get; private set; }

        public Details UserDetails { get; private set; }

        protected void Awake()
        {
            instance = this;
            UserId = string.Empty;
            TokenForBusiness = string.Empty;
            UserDetails = new Details();
        }

        // A sign-in kept from an earlier run comes back, as the SDK's token cache would, when the host
        // was started with the same user.
        public void InitFacebook()
        {
            Debug.Log("Facebook: init");
            IsInitialized = true;
            string savedUserId = PlayerPrefs.GetString(k_savedUserId, string.Empty);
            if (savedUserId.Length > 0 && savedUserId == StandInUserId)
            {
                SetUser(savedUserId);
            }
            OnInitializationResult(Utils.InitializationResult.Success);
        }

        public void LogIn()
        {
            LogIn("public_profile,user_friends");
        }

        // Answers on the next frame, as the sign-in dialog would.
        public void LogIn(string permission)
        {
            Debug.Log("Facebook: log in asking for " + permission);
            StartCoroutine(AnswerLogIn());
        }

        private IEnumerator AnswerLogIn()
        {
            yield return null;
            if (string.IsNullOrEmpty(StandInUserId))
            {
                Debug.Log("Facebook: log in cancelled");
                OnLoginResult(Utils.LoginResult.Cancelled, "cancelled");
                yield break;
            }
            SetUser(StandInUserId);
            PlayerPrefs.SetString(k_savedUserId, UserId);
            PlayerPrefs.Save();
            Debug.Log("Facebook: logged in as " + UserId);
            OnLoginResult(Utils.LoginResult.Success, string.Empty);
            Game_OnInvitableFriendsParsingFinished();
        }

        public void LogOut()
        {
            Debug.Log("Facebook: log out");
            IsLoggedIn = false;
            UserId = string.Empty;
            TokenForBusiness = string.Empty;
            PlayerPrefs.SetString(k_savedUserId, string.Empty);
            PlayerPrefs.Save();
        }

        private void SetUser(string userId)
        {
            IsLoggedIn = true;
            UserId = userId;
            TokenForBusiness = userId;
        }

        public void SetFeedOptions(string pageLink, string linkName, string pictureLink)
        {
            feedPageLink = pageLink;
            feedLinkName = linkName;
            feedPictureLink = pictureLink;
        }

        public void Feed(string message, Action<bool> callback)
        {
            Debug.Log("Facebook: feed \"" + message + "\" link " + feedPageLink);
            StartCoroutine(Answer(() => callback(IsLoggedIn)));
        }

        // The dialog answers with the host's invite ids and a new request id, or is cancelled.
        public void InviteFriends(string title, string message, Action<bool, string, List<string>> callback)
        {
            Debug.Log("Facebook: invite dialog \"" + title + "\" \"" + message + "\"");
            StartCoroutine(Answer(() =>
            {
                if (!IsLoggedIn || StandInInviteIds == null || StandInInviteIds.Count == 0)
                {
                    Debug.Log("Facebook: invite cancelled");
                    callback(false, string.Empty, new List<string>());
                    return;
                }
                requestCount++;
                Debug.Log("Facebook: invited " + string.Join(",", StandInInviteIds));
                callback(true, "request" + requestCount, new List<string>(StandInInviteIds));
            }));
        }

        private IEnumerator Answer(Action answer)
        {
            yield return null;
            answer();
        }

        protected abstract void OnInitializationResult(Utils.InitializationResult result);

        protected abstract void OnLoginResult(Utils.LoginResult result, string message);

        protected abstract void Game_OnInvitableFriendsParsingFinished();
    }
}
