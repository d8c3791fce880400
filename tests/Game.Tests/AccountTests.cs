using System;
using System.Linq;
using ddNet.BaseLogic.Messaging.ddNetMessaging.Signals;
using ddNet.BaseLogic.Shared;
using ddNetAccountServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests : Play
{
    static string NewEmail()
    {
        return "p" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@mail.com";
    }

    /// <summary>Registers an account with an e-mail address and password; resolves with the server's reply.</summary>
    static SessionInfo SignIn(string email, string password)
    {
        SessionInfo session = null;
        AccountService.Login(new LoginSignal { Email = email, Password = password, DisplayName = "Mailer" }).Done(s => session = s);
        Scene.Wait(0.1f);
        return session;
    }

    static void TypeAddress(string email)
    {
        var parts = email.Split('@', '.');
        Do("type ResetPasswordManager.EmailTextField1 " + parts[0]);
        Do("type ResetPasswordManager.EmailTextField2 " + parts[1]);
        Do("type ResetPasswordManager.EmailTextField3 " + parts[2]);
    }

    static void TypeCode(string code, string password, string repeat)
    {
        Do("type ResetPasswordManager.CodeTextField " + code);
        Do("type ResetPasswordManager.PasswordTextField " + password);
        Do("type ResetPasswordManager.RepeatTextField " + repeat);
    }

    static bool Red(string label)
    {
        return Scene.Find(label).GetComponent<Text>().color == Color.red;
    }

    [Fact]
    public void AForgottenPasswordIsResetWithTheMailedCode()
    {
        var email = NewEmail();
        SignIn(email, "old");
        ResetPasswordManager.Instance.Init(() => { });
        TypeAddress(email);
        Do("call ResetPasswordManager.RequestCode");
        Scene.Wait(0.5f);
        Assert.True(ResetPasswordManager.Instance.Shown);
        var code = GameServer.Server.State.Mailbox[email].Last().Split(' ').Last();
        TypeCode(code, "new", "new");
        Do("call ResetPasswordManager.ResetPassword");
        Scene.Wait(0.5f);
        Assert.True(LoginPanel.Instance.Shown);
        Assert.Null(SignIn(email, "old"));
        Assert.NotNull(SignIn(email, "new"));
    }

    [Fact]
    public void AMalformedAddressIsMarkedAndNoCodeIsRequested()
    {
        ResetPasswordManager.Instance.Init(() => { });
        Do("type ResetPasswordManager.EmailTextField1 a@b");
        Do("call ResetPasswordManager.RequestCode");
        Scene.Wait(0.5f);
        Assert.True(Red("ResetPasswordManager.EmailLabel"));
        Assert.True(ResetPasswordManager.Instance.Shown);
        Assert.False(LoadingBlockerManager.Instance.Shown);
    }

    [Fact]
    public void AnEmptyCodeAndPasswordsThatDifferAreMarked()
    {
        ResetPasswordManager.Instance.Init(() => { });
        TypeAddress(NewEmail());
        TypeCode("", "one", "two");
        Do("call ResetPasswordManager.ResetPassword");
        Assert.True(Red("ResetPasswordManager.CodeLabel"));
        Assert.False(Red("ResetPasswordManager.PasswordLabel"));
        Assert.True(Red("ResetPasswordManager.RepeatLabel"));
        Assert.True(ResetPasswordManager.Instance.Shown);
    }

    [Fact]
    public void AWrongCodeIsRefusedByTheServer()
    {
        var email = NewEmail();
        SignIn(email, "old");
        ResetPasswordManager.Instance.Init(() => { });
        TypeAddress(email);
        Do("call ResetPasswordManager.RequestCode");
        Scene.Wait(0.5f);
        var code = GameServer.Server.State.Mailbox[email].Last().Split(' ').Last();
        TypeCode(code == "123456" ? "654321" : "123456", "new", "new");
        Do("call ResetPasswordManager.ResetPassword");
        Scene.Wait(0.5f);
        Assert.Equal("The code is not valid.", LoadingBlockerManager.Instance.MessageText.text);
        Do("click LoadingBlockerManager.Button");
        Assert.True(ResetPasswordManager.Instance.Shown);
        Assert.NotNull(SignIn(email, "old"));
    }
}
