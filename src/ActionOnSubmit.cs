/*
 * Runs an assigned delegate on a submit event and, when OnClick is set, also on clicks of a Button
 * on this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ActionOnSubmit : MonoBehaviour, ISubmitHandler {
	
	public System.Action Action;
	public bool OnClick = true;

	public void OnSubmit(BaseEventData eventData)
	{
		if (Action != null)
		{
			Action();
		}
	}
	
	/// <summary>
	/// The click is hooked only once at Awake, so changing OnClick later has no effect.
	/// </summary>
	public void Awake()
	{
		if (OnClick && GetComponent<UnityEngine.UI.Button>())
		{
			GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
				delegate { 
					OnSubmit(null);
				});
		}
	}
}
