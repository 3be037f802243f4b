/*
 * Keeps one persistent instance that handles sharing through the Facebook plugin. OpenFacebook
 * shows a share dialog filled from the inspector fields when the session is valid, and otherwise
 * starts a login. The session-opened event calls OpenFacebook again, so a successful login leads
 * straight on to the share dialog. A successful share credits coins to the PlayerPrefs key named
 * by coinData and raises PostSucceeded. Start subscribes the handlers once.
 */
using UnityEngine;
using System;
using Prime31;
using System.Collections.Generic;

public class FacebookIntegration : MonoBehaviour {

    /// <summary>
    /// The first instance to wake; later copies destroy themselves in Awake.
    /// </summary>
    public static FacebookIntegration Instance = null;

    public void OpenFacebook()
    {
        if (FacebookAndroid.isSessionValid())
        {
			
			var maps = new Dictionary<string, object>
            {
                {"contentURL", rateUsLink},
                {"title", facebookTitle},
                {"imageURL", iconURL},
                {"description", description}
            };
			
            FacebookAndroid.showFacebookShareDialog(maps);
        }
        else
        {
            // get some appropriate permissions if we don't already have them
            FacebookAndroid.loginWithReadPermissions(new string[] { "email", "user_birthday", "user_friends", });
        }
    }

    #region Event Handling
    void FacebookManager_loginFailedEvent(P31Error error)
    {
    }


    void FacebookManager_sessionOpenedEvent()
    {
        // Resumes the share after a login that OpenFacebook started.
        OpenFacebook();
    }

    public string facebookTitle;
    public string description;
    public string iconURL;
    public string rateUsLink;
    public string coinData;
    public int coinReward;

    public event OnPostSucceededEventHandler PostSucceeded;
    protected virtual void OnPostSucceeded()
    {
        if (PostSucceeded != null)
            PostSucceeded(this, EventArgs.Empty);
    }

    void FacebookManager_shareDialogSucceededEvent(string error)
    {
        // GetInt returns 0 for a missing key, so the first share pays coinReward and later shares
        // pay 15. For example, with coinReward 50 the payouts are 50, then 15, then 15.
        PlayerPrefs.SetInt(coinData, PlayerPrefs.GetInt(coinData) + (PlayerPrefs.GetInt("FacebookPostedFirstTime") == 0 ? coinReward : 15));
        OnPostSucceeded();
        if (!PlayerPrefs.HasKey("FacebookPostedFirstTime"))
        {
            PlayerPrefs.SetInt("FacebookPostedFirstTime", 1);
        }
    }


    void FacebookManager_shareDialogFailedEvent(P31Error error)
    {
    }
    #endregion

    void Awake()
    {
        // Duplicates created when a scene reloads are destroyed, so handlers are subscribed only
        // by the surviving instance.
        if (Instance)
            Destroy(this.gameObject);
        else
        {
            DontDestroyOnLoad(this.gameObject);
            Instance = this;
        }
    }

    void Start()
    {
        FacebookAndroid.init();
        FacebookManager.loginFailedEvent += FacebookManager_loginFailedEvent;
        FacebookManager.sessionOpenedEvent += FacebookManager_sessionOpenedEvent;
        FacebookManager.shareDialogSucceededEvent += FacebookManager_shareDialogSucceededEvent;
        FacebookManager.shareDialogFailedEvent += FacebookManager_shareDialogFailedEvent;
    }
}
