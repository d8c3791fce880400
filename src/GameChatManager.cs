/*
 * Runs the in-game chat panel. Setup stores the local player's identity, the game id and whether
 * chatting is allowed. SendChat sends a typed line to the game hub and echoes it locally through
 * AddChat. AddChat clones a per-player line template into the active container and scrolls to the
 * bottom. Clear deletes all lines and stops the new-message indicator. Each call checks the
 * WideScreenScaleController singleton to choose between the wide-screen and normal containers and
 * inputs.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using _DDNetLibs;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using System;
using ddNet.BaseLogic.Profile;

public class GameChatManager : zfMonoBehaviourSingleton<GameChatManager>
{
    public Transform ContentTransform;

    public RectTransform wideScreenContent;
    public RectTransform wideScreenContainer;

    public GameObject unavailableLabel;

    public GameChatElement Player1ChatElement;
    public GameChatElement Player2ChatElement;
    public GameChatElement Player3ChatElement;
    public GameChatElement Player4ChatElement;
    public GameChatElement Player5ChatElement;

    public InputField InputField;
    public InputField wideScreenInputField;
    
    public ScrollRect ChatScrollRect;
    public ScrollRect wideScreenChatScrollRect;

    public Button ChatButton;
    public Image AvailableCharMessageImage;

    /// <summary>
    /// When true, NewChat shows no unread indicator.
    /// </summary>
    public bool Shown = false;

    private string localPlayerName;
    private System.Guid localPlayerId;
    private System.Guid gameID;
    private int localPlayerIndex;
    private bool canchat;

    /// <summary>
    /// SendChat sets this to 2 and Update lowers it once per frame, so it is back to zero two
    /// frames after a send.
    /// </summary>
    public int cooldown;

    public virtual void Start()
    {
        Clear();

        //on send chat
        var submit = new InputField.SubmitEvent();
        // One SubmitEvent is shared by both input fields. The wide-screen field is wired only if
        // wide-screen is active when Start runs.
        submit.AddListener(SendChat);

        if(zfMonoBehaviourSingleton<WideScreenScaleController>._ != null && zfMonoBehaviourSingleton<WideScreenScaleController>._.IsWideScreen)
        {
            this.wideScreenInputField.onEndEdit = submit;
        }
        // onEndEdit also fires when the field loses focus, so SendChat can receive empty text,
        // which it ignores.
        this.InputField.onEndEdit = submit;

    }

    public virtual void Update()
    {
        if(cooldown > 0)
        {
            cooldown--;
        }
    }


     

    public virtual void Hide()
    {
        Clear();
        this.ChatButton.gameObject.SetActive(false);
        if (zfMonoBehaviourSingleton<WideScreenScaleController>._ != null && zfMonoBehaviourSingleton<WideScreenScaleController>._.IsWideScreen)
        {
            unavailableLabel.SetActive(true);

            Vector2 vec = wideScreenContainer.sizeDelta;
            // The wide-screen container height is set to 5 less than the controller's
            // ScreenHeight. Setup applies the same value.
            vec.y = zfMonoBehaviourSingleton<WideScreenScaleController>._.ScreenHeight - 5;
            wideScreenContainer.sizeDelta = vec;
        }

    }



    public virtual void Setup(string localplayername, System.Guid gameID, int localplayerIndex,bool canchat,System.Guid localPlayerId)
    {
        this.localPlayerName = localplayername;
        this.gameID = gameID;
        this.localPlayerIndex = localplayerIndex;
        this.canchat = canchat;
        this.localPlayerId = localPlayerId;

        // The chat button appears only outside wide-screen mode, including when no
        // WideScreenScaleController exists.
        this.ChatButton.gameObject.SetActive(zfMonoBehaviourSingleton<WideScreenScaleController>._ == null || !zfMonoBehaviourSingleton<WideScreenScaleController>._.IsWideScreen);
        if (zfMonoBehaviourSingleton<WideScreenScaleController>._ != null && zfMonoBehaviourSingleton<WideScreenScaleController>._.IsWideScreen)
        {
			unavailableLabel.SetActive(false);

            Vector2 vec = wideScreenContainer.sizeDelta;
			vec.y = zfMonoBehaviourSingleton<WideScreenScaleController>._.ScreenHeight -5;
			wideScreenContainer.sizeDelta = vec;
        }
    }

    public virtual void Clear()
    {
        // Children are gathered first and destroyed afterwards, which keeps destruction out of the
        // transform enumeration.
        var todelete = new List<GameObject>();
        if (zfMonoBehaviourSingleton<WideScreenScaleController>._ != null && zfMonoBehaviourSingleton<WideScreenScaleController>._.IsWideScreen)
        {
            foreach(Transform child in wideScreenContent)
            {
                todelete.Add(child.gameObject);   
            }
        } else
        {
            foreach (Transform child in ContentTransform)
            {
                todelete.Add(child.gameObject);
            }
        }
        
        foreach(var thing in todelete)
        {
            Destroy(thing);
        }

        // Clearing also removes any unread indicator.
        HideAnims();
    }

    //Add Chat to UI Element
    public virtual void AddChat(string content, int playerindex, string playername, bool shownewmessage)
    {
        // Only the empty string is skipped here.
        if (content == string.Empty)
        {
            return;
        }

        if (shownewmessage)
        {
            NewChat();
        }

        //Neuer Playerchat und anpassen an Spieleranzahl
        GameObject goc = null;
        // playerindex must be 0 to 4. Any other value leaves goc null, and the SetParent call
        // below then throws.
        switch (playerindex)
        {
            case 0:
                goc = GameObject.Instantiate(Player1ChatElement.gameObject) as GameObject;
                break;
            case 1:
                goc = GameObject.Instantiate(Player2ChatElement.gameObject) as GameObject;
                break;
            case 2:
                goc = GameObject.Instantiate(Player3ChatElement.gameObject) as GameObject;
                break;
            case 3:
                goc = GameObject.Instantiate(Player4ChatElement.gameObject) as GameObject;
                break;
            case 4:
                goc = GameObject.Instantiate(Player5ChatElement.gameObject) as GameObject;
                break;
        }
        goc.transform.SetParent(zfMonoBehaviourSingleton<WideScreenScaleController>._ != null && zfMonoBehaviourSingleton<WideScreenScaleController>._.IsWideScreen ? this.wideScreenContent : this.ContentTransform);
        // Scale and local position are reset after reparenting. SetParent keeps world position by
        // default, which would carry over the template's placement.
        goc.transform.localScale = new Vector3(1, 1, 1);
        goc.transform.localPosition = new Vector3(1, 1, 1);

        goc.GetComponent<GameChatElement>().Init(content,playername);

        // The scroll to the bottom (0,0) runs 0.1 later rather than right away. The normal
        // ScrollRect is reset even in wide-screen mode.
        Run.After(0.1f, () =>
        {
            if (zfMonoBehaviourSingleton<WideScreenScaleController>._ != null && zfMonoBehaviourSingleton<WideScreenScaleController>._.IsWideScreen)
            {
                this.wideScreenChatScrollRect.normalizedPosition = new Vector2(0, 0);
            }
            this.ChatScrollRect.normalizedPosition = new Vector2(0, 0);
        });
    }

    public virtual void SendChat(string content)
    {
        // The cooldown is restarted on every call, including for empty text and the bug-report
        // command.
        cooldown = 2;

        // This exact text opens the bug report screen and returns before anything is cleared, sent
        // or echoed.
        if(content == "ixmetiasendbug")
        {
            zfMonoBehaviourSingleton<ReportBugManager>.Instance.Show();
            return;
        }
        if (content == string.Empty)
        {
            return;
        }
        
        // Both input fields are cleared before the permission check, so text typed without
        // permission is still discarded.
        InputField.text = string.Empty;
        if (zfMonoBehaviourSingleton<WideScreenScaleController>._ != null && zfMonoBehaviourSingleton<WideScreenScaleController>._.IsWideScreen)
        {
            wideScreenInputField.text = string.Empty;
        }

        if (canchat)
        {
            ChatInGameSignal h = new ChatInGameSignal()
            {
                ChatThreadMessage = new ChatThreadMessage() { Sender = this.localPlayerId, ChatThreadId = this.gameID.ToString(), Message = content },
                GameId = this.gameID
            };


            // The game id serves both as the signal's GameId and, as a string, as the chat thread
            // id.
            MessageManager.GameHub.ChatInGame(h);
        } else
        {
			Db.Log("Dont know who wants to chat");
			return;
        }

        // The local echo passes shownewmessage false, so the player's own messages never trigger
        // the unread indicator.
        AddChat(content, this.localPlayerIndex, this.localPlayerName, false);
    }

    public virtual void NewChat()
    {
        // The unread indicator appears only while the chat button is interactable and the panel is
        // not Shown.
        if (ChatButton.interactable && !Shown)
        {
			if (AvailableCharMessageImage != null)
			{
				AvailableCharMessageImage.gameObject.SetActive(true);	
            }
            if(this.ChatButton.GetComponent<Animator>() != null)
            {
				// HideAnims resets this Animator bool to stop the animation.
				this.ChatButton.GetComponent<Animator>().SetBool("Running", true);	
            }
			
		}
    }

    public virtual void HideAnims()
    {
        if (AvailableCharMessageImage != null)
        {
            AvailableCharMessageImage.gameObject.SetActive(false);
        }
        if(this.ChatButton.GetComponent<Animator>() != null)
        {
            this.ChatButton.GetComponent<Animator>().SetBool("Running", false);
        }
        
    }
}
