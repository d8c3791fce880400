/// <summary>
/// The panel where the player chooses how to be matched; Shown tells whether it is on screen. The
/// panel is this object.
/// </summary>
public class MatchmakingSelectManager : zfMonoBehaviourSingleton<MatchmakingSelectManager>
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

	public void Init(bool ranked)
	{
		Shown = true;
		gameObject.SetActive(true);
	}
}
