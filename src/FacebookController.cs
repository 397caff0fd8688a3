/*
 * Runs a one-shot Facebook invite: the SDK is initialised on Awake, and after Invite is called,
 * Update steps through a login and then an app request, making one SDK call per state. The SDK
 * callbacks either move _state forward or call ResetState. Update acts only while _isStarted is
 * true, so nothing happens between initialisation and an Invite call. The _isFBLogged and
 * _isFBInvited flags stop each call from being repeated on every frame while its callback is
 * pending.
 */
using UnityEngine;

public class FacebookController: MonoBehaviour 
{
    public enum State
    {
        FB_INIT,
        FB_LOGIN,
        FB_APP_REQUEST,
        DONE,
        DEFAULT
    }
    private bool                            _isStarted = false;
    private bool                            _isFBInited = false;
    private bool                            _isFBLogged = false;
    private bool                            _isFBInvited = false;
    private FacebookController.State        _state = FacebookController.State.DEFAULT;
    protected string status = "Ready";
    protected string lastResponse = string.Empty;

    void Awake()
    {
        // Awake function from Unity's MonoBehavior
        InitFacebook();
    }

	void Update()
	{
        if(_isStarted)
        {
            if(_state == FacebookController.State.FB_LOGIN)
            {
                if(!_isFBLogged)
                {
                    CallFBLogin();
                    // Set in the same frame as the call, because _state stays FB_LOGIN until
                    // LoginCallback runs.
                    _isFBLogged = true;
                }
            }
            else if(_state == FacebookController.State.FB_APP_REQUEST)
            {
                if(!_isFBInvited)
                {
                    InviteFriends();
                    _isFBInvited = true;
                }
            }
            else if(_state == FacebookController.State.DONE)
            {
                ResetState();
            }
        }
    }

    /// <summary>
    /// Starts the flow; Update begins the login on the next frame.
    /// </summary>
    public void Invite()
    {
        _isStarted = true;
        _state = FacebookController.State.FB_LOGIN;
    }

    /* Facebook functions */
    private void InitFacebook()
    {
        FB.Init(this.OnInitComplete, this.OnHideUnity, null);
        this.status = "FB.Init() called with " + FB.AppId;
    }

    private void OnInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        // This does not start a login by itself, because Update ignores _state until Invite sets
        // _isStarted.
        _state = FacebookController.State.FB_LOGIN;
    }

    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    private void CallFBLogin()
    {
        FB.Login("email,publish_actions", this.LoginCallback);
    }

    void LoginCallback(FBResult result)
    {
        // An error or a cancelled login falls through to ResetState; only a successful login
        // returns early, with _state set to FB_APP_REQUEST.
        if (result.Error != null)
            lastResponse = "Error Response:\n" + result.Error;
        else if (!FB.IsLoggedIn)
            lastResponse = "Login cancelled by Player";
        else
        {
            lastResponse = "Login was successful!";
            _state = FacebookController.State.FB_APP_REQUEST;
            return;
        }
        ResetState();
    }

    void InviteFriends()
    {
        Facebook.FacebookDelegate callback = this.InviteFriendsCallback;
        FB.AppRequest(
            "Come and Play This Game!",
            null,
            null,
            null,
            null,
            string.Empty,
            string.Empty,
            callback
        );
    }

    void InviteFriendsCallback(FBResult response)
    {
        Debug.Log(response.Text);
        ResetState();
    }

    /* GamePlay Functions */
    void ResetState()
    {
        // Clears _isStarted along with the per-step flags, so Update stays idle until the next
        // Invite runs the whole flow again.
        _isStarted = false;
        _isFBInited = false;
        _isFBLogged = false;
        _isFBInvited = false;
        _state = FacebookController.State.DEFAULT;
    }
}
