using System;
using ddNet.BaseLogic.Messaging.ddNetMessaging.Signals;
using ddNet.BaseLogic.Net;
using ddNet.BaseLogic.Shared;
using ddNetAccountServices;
using Promises;

/// <summary>
/// The account of this device. RegisterOrLogin signs in with the user key kept under "GalterixUser"
/// (a new account is registered when there is none) and resolves with the session; Logout ends the
/// session and stops the message feed. SignIn uses an e-mail address and password instead (the login
/// and register panels; only registering makes an account for an unknown address); a refused sign-in
/// falls back to the device's key.
/// </summary>
public class ddNetIdentityManager : zfMonoBehaviourSingleton<ddNetIdentityManager>
{
    private const string UserKeyPref = "GalterixUser";

    private Deferred<string> login;

    private string email;

    private string password;

    private bool register;

    public string GamePrefix { get; private set; }

    public Guid ddNetId { get; private set; }

    public void SetGamePrefix(string gamePrefix)
    {
        GamePrefix = gamePrefix;
    }

    public Promise<string> RegisterOrLogin()
    {
        if (login != null) return login.Promise();
        var def = login = new Deferred<string>();
        var key = PPrefs.GetString(UserKeyPref, "null");
        var signal = new LoginSignal
        {
            UserKey = key == "null" || string.IsNullOrEmpty(key) ? null : key,
            DisplayName = PPrefs.GetString("ProfileName", string.Empty),
            ProfilePicUrl = PPrefs.GetString("ProfileImage", GamePrefix + "_STD"),
            GamePrefix = GamePrefix,
            Email = email,
            Password = password,
            Register = register
        };
        AccountService.Login(signal).Done((SessionInfo session) =>
        {
            if (login != def) return;
            ServerConnection.Token = session.Token;
            ddNetId = session.AccountId;
            PPrefs.SetString(UserKeyPref, session.UserKey);
            zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id = session.AccountId;
            _DDNetLibs.Db.Log("Signed in as " + session.DisplayName);
            def.Resolve(session.Token);
        }).Fail((SessionInfo failed) =>
        {
            if (login == def) login = null;
            email = password = null;
            def.Reject(failed == null ? "Login failed" : failed.Error);
        });
        return def.Promise();
    }

    /// <summary>Ends the session and signs in again with that e-mail address and password (registering: a new account for it).</summary>
    public Promise<string> SignIn(string emailAddress, string pass, bool registering = false)
    {
        Logout();
        email = emailAddress;
        password = pass;
        register = registering;
        return RegisterOrLogin();
    }

    public void Logout()
    {
        login = null;
        email = password = null;
        ServerConnection.Token = null;
        ddNetId = Guid.Empty;
        SRManager.Online = false;
        zfMonoBehaviourSingleton<LPManager>.Instance.StopPolling();
    }
}
