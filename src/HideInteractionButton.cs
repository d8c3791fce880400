/*
 * Hides the interaction screen on click, ignoring clicks while animation is disallowed or map
 * selection is active.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HideInteractionButton : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
	public void OnPointerClick(PointerEventData eventData)
	{
		if (!zfMonoBehaviourSingleton<MainGameScreenManager>._.AllowAnimation || zfMonoBehaviourSingleton<MapSelectionController>._.Active)
		{
			return;
		}
		zfMonoBehaviourSingleton<InteractionScreenManager>._.Hide();
	}
}
