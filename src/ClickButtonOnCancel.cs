/*
 * Forwards a cancel event to the assigned Button's click handlers, but only while that Button
 * exists and is interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickButtonOnCancel : MonoBehaviour, ICancelHandler
{
	public UnityEngine.UI.Button Button;

	public void OnCancel(BaseEventData eventData)
	{
		if (Button && Button.interactable)
		{
			Button.onClick.Invoke();
		}
	}

}
