using System;
using System.Collections.Generic;
using Assets.Scripts.UIScripts;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using I2.Loc;

/// <summary>
/// Achievements earned during a game wait in a queue until the game is left; then they are shown
/// as unlocked and, if wanted, announced. QueueEarnedAchievements queues those that the server
/// counts for this game and the achievements list does not show as unlocked yet.
/// </summary>
public class AchievementsManager : zfMonoBehaviourSingleton<AchievementsManager>
{
	public readonly List<string> QueuedAchievements = new List<string>();

	public void QueueEarnedAchievements()
	{
		Net.Achievements.MyAchievementsForGame(new EmptySignal()).Done(signal =>
		{
			Dictionary<string, DateTime> earned;
			if (!signal.AchievementInfo.TriggeredAchievements.TryGetValue(ddNetIdentityManager.Instance.GamePrefix, out earned)) return;
			foreach (var name in earned.Keys)
			{
				if (!zfMonoBehaviourSingleton<AchievementsDisplayManager>.Instance.AchievementSet(name) && !QueuedAchievements.Contains(name))
				{
					QueuedAchievements.Add(name);
				}
			}
		});
	}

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
