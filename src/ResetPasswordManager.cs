/*
 * Runs a two-step password reset panel. The first step takes an email split over three fields and
 * asks the server for a reset code; the second takes that code plus a new password entered twice
 * and submits the reset. RequestCode shows step two (Step2Tweener) only when the server reports
 * success, and ResetPassword brings back the login panel on success. Init clears the fields and
 * label colours, enters the first step and stores the callback that Cancel and a rejected code
 * request invoke. Shown is set false as a step exits and true as a step enters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ddNet.BaseLogic;
using ddNet.Logic.Base.ddNetApiCommands;
using ddNet.BaseLogic.ddNetApiCommands.Replys;
using ddNet.BaseLogic.ddNetMessaging.Rest;
using ddNet.Logic.BVB;
using I2.Loc;

public class ResetPasswordManager : zfMonoBehaviourSingleton<ResetPasswordManager> {
    [SerializeField]
    private Text EmailLabel;
    [SerializeField]
    private Text CodeLabel;
    [SerializeField]
    private Text PasswordLabel;
    [SerializeField]
    private Text RepeatLabel;
    [SerializeField]
    private InputField EmailTextField1;
    [SerializeField]
    private InputField EmailTextField2;
    [SerializeField]
    private InputField EmailTextField3;
    [SerializeField]
    private InputField CodeTextField;
    [SerializeField]
    private InputField PasswordTextField;
    [SerializeField]
    private InputField RepeatTextField;
    [SerializeField]
    private zfUGUITweener Step2Tweener;
    /// <summary>
    /// Cancel always runs this callback, and a rejected code request runs it once the error is
    /// confirmed, so Init must come first.
    /// </summary>
    private Action CancelAction;
    public bool Shown = false;

    /// <summary>
    /// Both submit handlers ignore the submitted text; each action re-reads every field itself.
    /// </summary>
    private void ResetPasswordSubmit(string arg0) {
        ResetPassword();
    }

    private void RequestCodeSubmit(string arg0) {
        RequestCode();
    }

    public void Init(Action cancelAction) {
        // Labels that validation turned red stay red until the next Init resets them here.
        EmailLabel.color = Color.white;
        PasswordLabel.color = Color.white;
        CodeLabel.color = Color.white;
        RepeatLabel.color = Color.white;
        EmailTextField3.text = EmailTextField2.text = EmailTextField1.text = string.Empty;
        CodeTextField.text = string.Empty;
        PasswordTextField.text = string.Empty;
        RepeatTextField.text = string.Empty;
        Shown = true;
        GetComponent<zfUGUITweener>().StartTransition("Enter");
        CancelAction = cancelAction;
        // Every focus change in this class is guarded by InputTypeHelper.Controller; otherwise
        // focus is left alone.
        if(InputTypeHelper.Controller) {
            FocusManager.Instance.RequestFocus(EmailTextField1.transform.parent.gameObject);
        }
    }

    public void RequestCode() {
        var email = EmailTextField1.text + "@" + EmailTextField2.text + "." + EmailTextField3.text;
        if(!LoginPanel.IsEmail(email)) {
            EmailLabel.color = Color.red;
            return;
        }
        // The first step exits and a blocking message is shown before the request goes out; no
        // step enters again until the reply or failure arrives.
        Shown = false;
        GetComponent<zfUGUITweener>().StartTransition("Exit");
        zfMonoBehaviourSingleton< LoadingBlockerManager >.Instance.ShowBlock( ScriptLocalization.Get( "Sending reset code..." ) );
        if(InputTypeHelper.Controller) {
            FocusManager.Instance.RevokeAllFocus(gameObject);
            FocusManager.Instance.RevokeAllFocus(Step2Tweener.gameObject);
        }

        var command = new CreatePasswordResetTokenApiCommand {
            Email = email
        };
        zfMonoBehaviourSingleton<WebServiceHelper>.Instance.ApiCall< ResetPasswordApiReply, CreatePasswordResetTokenApiCommand>(command).Done(reply => {
            // reply.Reply.Done separates success from a server-side rejection, whose text is in
            // ResetPasswordError; transport failures go to Fail instead.
            if (reply.Reply.Done) {
                Shown = true;
                Step2Tweener.StartTransition("Enter");
                if(InputTypeHelper.Controller) {
                    FocusManager.Instance.RevokeAllFocus(gameObject);
                    FocusManager.Instance.RevokeAllFocus(Step2Tweener.gameObject);
                    FocusManager.Instance.RequestFocus(CodeTextField.gameObject);
                }
            } else {
                // A rejection is shown with an Ok button, and confirming it runs CancelAction, so
                // the user leaves the reset flow rather than returning to the email step.
                zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(reply.Reply.ResetPasswordError, ScriptLocalization.Get("Ok"), () => {
                    CancelAction();
                    if(InputTypeHelper.Controller) {
                        FocusManager.Instance.RevokeAllFocus(gameObject);
                        FocusManager.Instance.RevokeAllFocus(Step2Tweener.gameObject);
                    }
                });
                if(InputTypeHelper.Controller) {
                    FocusManager.Instance.RevokeAllFocus(gameObject);
                    FocusManager.Instance.RevokeAllFocus(Step2Tweener.gameObject);
                }
            }
        }).Fail(err =>  {
            zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Error");
            // A transport failure plays an error sound and shows the client error. Unlike a
            // rejection, confirming it does not call CancelAction and no step is re-entered.
            zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(err.ClientError, ScriptLocalization.Get("Ok"), () => {
                if(InputTypeHelper.Controller) {
                    FocusManager.Instance.RevokeAllFocus(gameObject);
                    FocusManager.Instance.RevokeAllFocus(Step2Tweener.gameObject);
                }
            });
            if(InputTypeHelper.Controller) {
                FocusManager.Instance.RevokeAllFocus(gameObject);
                FocusManager.Instance.RevokeAllFocus(Step2Tweener.gameObject);
            }
        });
    }

    public void ResetPassword() {
        var email = EmailTextField1.text + "@" + EmailTextField2.text + "." + EmailTextField3.text;
        var code = CodeTextField.text;
        var password = PasswordTextField.text;
        var passwordRepeated = RepeatTextField.text;
        // All three checks run even after one fails, so every faulty label turns red at once; an
        // empty password marks both PasswordLabel and RepeatLabel. Example: code "1", password "x"
        // and repeat "y" turn only RepeatLabel red.
        var valid = true;
        if(code == string.Empty) {
            CodeLabel.color = Color.red;
            valid = false;
        }
        if(password == string.Empty) {
            PasswordLabel.color = Color.red;
            valid = false;
        }
        if(password == string.Empty || passwordRepeated != password) {
            RepeatLabel.color = Color.red;
            valid = false;
        }
        if(valid) {
            Shown = false;
            Step2Tweener.StartTransition("Exit");
            zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(ScriptLocalization.Get("Resetting password..."));
            if(InputTypeHelper.Controller) {
                FocusManager.Instance.RevokeAllFocus(gameObject);
                FocusManager.Instance.RevokeAllFocus(Step2Tweener.gameObject);
            }
            var command = new ResetPasswordApiCommand {
                Email = email,
                NewPassword = password,
                Token = code
            };
            zfMonoBehaviourSingleton<WebServiceHelper>.Instance.ApiCall<ResetPasswordApiReply, ResetPasswordApiCommand>(command).Done(reply => {
                if(reply.Reply.Done) {
                    // On success this panel stays hidden and the login panel is shown directly,
                    // without calling CancelAction.
                    zfMonoBehaviourSingleton<LoginPanel>.Instance.Shown = true;
                    zfMonoBehaviourSingleton<LoginPanel>.Instance.GetComponent<zfUGUITweener>().StartTransition("Enter");
                    if(InputTypeHelper.Controller) {
                        FocusManager.Instance.RevokeAllFocus(gameObject);
                        FocusManager.Instance.RevokeAllFocus(Step2Tweener.gameObject);
                    }
                } else {
                    zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Error");
                    // A rejected reset keeps the field contents. Once the error is confirmed, step
                    // two re-enters with focus on the code field, so the code or password can be
                    // corrected.
                    zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(reply.Reply.ResetPasswordError, ScriptLocalization.Get("Ok"), () => {
                        Shown = true;
                        Step2Tweener.StartTransition("Enter");
                        if(InputTypeHelper.Controller) {
                            FocusManager.Instance.RevokeAllFocus(gameObject);
                            FocusManager.Instance.RequestFocus(CodeTextField.gameObject);
                        }
                    });
                    if(InputTypeHelper.Controller) {
                        FocusManager.Instance.RevokeAllFocus(gameObject);
                        FocusManager.Instance.RevokeAllFocus(Step2Tweener.gameObject);
                    }
                }
            }).Fail(err => {
                // A transport failure shows its error; confirming it brings step two back as a
                // rejection does.
                zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Error");
                zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(err.ClientError, ScriptLocalization.Get("Ok"), () => {
                    Shown = true;
                    Step2Tweener.StartTransition("Enter");
                    if(InputTypeHelper.Controller) {
                        FocusManager.Instance.RequestFocus(CodeTextField.gameObject);
                    }
                });
            });
        }
    }

    /// <summary>
    /// Closes both steps whichever one is showing, then hands control to the callback from Init.
    /// </summary>
    public void Cancel() {
        Shown = false;
        GetComponent<zfUGUITweener>().StartTransition("Exit");
        Step2Tweener.StartTransition("Exit");
        CancelAction();
        if(InputTypeHelper.Controller) {
            FocusManager.Instance.RevokeAllFocus(gameObject);
            FocusManager.Instance.RevokeAllFocus(Step2Tweener.gameObject);
        }
    }
}
