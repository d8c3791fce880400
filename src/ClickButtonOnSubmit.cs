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
		// A click on this object's own button clicks Button too, unless Button is that same button,
		// whose onClick would then call itself.
		if (OnClick && GetComponent<UnityEngine.UI.Button>() && GetComponent<UnityEngine.UI.Button>() != Button)
		{
			GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
				delegate { 
					OnSubmit(null);
				});
		}
	}
}
