using System.Collections.Generic;
using Assets.Scripts.UIScripts;
using I2.Loc;

/// <summary>
/// Achievements earned during a game wait in a queue until the game is left; then they are shown
/// as unlocked and, if wanted, announced.
/// </summary>
public class AchievementsManager : zfMonoBehaviourSingleton<AchievementsManager>
{
	public readonly List<string> QueuedAchievements = new List<string>();

	public void UnlockQueuedAchievements(bool showUnlocked, bool notify)
	{
		var achievements = new List<string>(QueuedAchievements);
		QueuedAchievements.Clear();
		foreach (var name in achievements)
		{
			if (showUnlocked)
			{
				zfMonoBehaviourSingleton<AchievementsDisplayManager>.Instance.SetAchievementIcon(true, name);
			}
			if (notify)
			{
				zfMonoBehaviourSingleton<NotificationsManager>.Instance.NewNotification(ScriptLocalization.Get(name), null);
			}
		}
	}
}
