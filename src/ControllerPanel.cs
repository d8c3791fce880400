/*
 * Each frame, the panel becomes non-interactable while a pointer is active and interactable
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerPanel : Selectable
{
	private void Update()
	{
		if (zfMonoBehaviourSingleton<InputTypeHelper>.Instance)
		{
			interactable = !zfMonoBehaviourSingleton<InputTypeHelper>.Instance.PointerActive;
		}
	}
}
