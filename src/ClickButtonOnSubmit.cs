using UnityEngine;
using UnityEngine.EventSystems;

public class ClickButtonOnSubmit : MonoBehaviour, ISubmitHandler
{
	public UnityEngine.UI.Button Button;
	public bool OnClick = true;
	/// <summary>
	/// When false, the click fires even for a non-interactable button.
	/// </summary>
	public bool RequireInteractable = true;
	
	public void OnSubmit(BaseEventData eventData)
	{
		if (Button)
		{
			if (!RequireInteractable || Button.interactable)
				Button.onClick.Invoke();
		}
	}
	
	public void Awake()
	{
		// If Button is the same as this Button, clicking invokes onClick again from its own
		// listener.
		if (OnClick && GetComponent<UnityEngine.UI.Button>())
		{
			GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
				delegate { 
					OnSubmit(null);
				});
		}
	}
}
