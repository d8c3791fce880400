/*
 * Shows one row of a ranking list with position, ELO and name, and tints the user's own entry
 * orange. A click plays a sound, ignores cleared rows, waits for the friends list, switches the
 * menu to the profile screen, and then fills that screen once the profile has been fetched.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RankData : MonoBehaviour
{
    public Text PositionText;
    public Text ELOText;
    public Text NameText;

    private Guid id;

    public void Start()
    {
        // The listener is added in Start, so a row must have been active once before clicks reach
        // Clicked.
        GetComponent<Button>().onClick.AddListener(Clicked);
    }

    public void Init(int position, int elo, string name, Guid id, bool own)
    {
        PositionText.text = position.ToString();
        ELOText.text = elo.ToString();
        NameText.text = name;

        if (own)
        {
            PositionText.color = ELOText.color = NameText.color = new Color(227.0f/255.0f, 151.0f/255.0f, 25.0f/255.0f);
        }
        else
        {
            PositionText.color = ELOText.color = NameText.color = new Color(1, 1, 1);
        }

        this.id = id;
    }

    public void Clear()
    {
        PositionText.text = "X";
        ELOText.text = "X";
        NameText.text = "X";
        // Guid.Empty marks the row as a placeholder, and Clicked then stops after the sound.
        id = Guid.Empty;
    }

    public void Clicked()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        if (id == Guid.Empty)
            return;

        zfMonoBehaviourSingleton<ProfileRepo>.Instance.MyFriends.Done(infos =>
        {
            // Whether to offer an add-friend button is computed before the menu transition; accept
            // or reject is never offered from a ranking row.
            bool showfriendbutton = !infos.ContainsKey(id) && id != zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id;
            zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.MenuToProfile(() =>
            {
                zfMonoBehaviourSingleton<ProfileRepo>.Instance.Profile(id).Done(info =>
                {
                    zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.Init(info, info.ddNetId == zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id, showfriendbutton, false);
                });
            });
        });
    }
}
