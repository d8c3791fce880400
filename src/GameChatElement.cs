/*
 * Shows one chat line as the sender's name, a colon and the message.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameChatElement : MonoBehaviour
{
    public Text ContentText;

    public void Init(string content, string playername)
    {
        ContentText.text = playername + ": " + content;
    }
}
