/// <summary>
/// The panel where the player chooses how to be matched; Shown tells whether it is on screen. The
/// panel is this object.
/// </summary>
public class MatchmakingSelectManager : zfMonoBehaviourSingleton<MatchmakingSelectManager>
{
	public bool Shown = false;

	public bool Ranked { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		if (!Shown)
		{
			gameObject.SetActive(false);
		}
	}

	public void Init(bool ranked)
	{
		Ranked = ranked;
		Shown = true;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		Shown = false;
		gameObject.SetActive(false);
	}
}
