/// <summary>
/// The bug report dialog; Shown tells whether it is on screen. The dialog is this object.
/// </summary>
public class ReportBugManager : zfMonoBehaviourSingleton<ReportBugManager>
{
	public bool Shown = false;

	protected override void Awake()
	{
		base.Awake();
		if (!Shown)
		{
			gameObject.SetActive(false);
		}
	}

	public void Show()
	{
		Shown = true;
		gameObject.SetActive(true);
	}
}
