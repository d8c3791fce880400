/*
 * Shows a banner in the current player's color at the start of that player's first turn and
 * resolves a promise once it has left the screen; other turns resolve at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Promises;


public class TurnAllertController : zfMonoBehaviourSingleton<TurnAllertController>
{
    [SerializeField]
    zfUGUITweener tween;
    [SerializeField]
    Color[] playerColors;
    [SerializeField]
    Image banner;

    public void Init()
    {
        // Starts in the exit state with no callback.
        tween.StartTransition("Exit", null);
    }

    public Promise Show(int playerIndex, bool isFirstTurn)
    {
        Deferred def = new Deferred();

        if (isFirstTurn)
        {
            banner.color = playerColors[playerIndex];
            tween.StartTransition("Enter", () => 
            {
                // The banner holds for twice GUIMovementDuration between the enter and exit
                // transitions.
                Run.After(ParameterHolder._.GUIMovementDuration * 2, () => 
                {
                    tween.StartTransition("Exit", () => 
                    {
                        def.Resolve();
                    });
                });
            });
        }
        else
        {
            def.Resolve();
        }

        return def.Promise();
    }
}
