/*
 * Hides itself at start; if shown and clicked, asks the player to confirm before quitting the
 * application.
 */
using UnityEngine;

public class ExitGameButton : MonoBehaviour
{
    void Start()
    {
		gameObject.SetActive(false);
    }

    public void OnClick() {
      zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(I2.Loc.ScriptLocalization.Get("Really quit"), Application.Quit, delegate { });
    }
}
