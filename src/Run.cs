using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action later on the game loop's time: once after a delay (After) or repeatedly (Every).
/// The waiting is done by coroutines on a hidden object that is created when first needed.
/// </summary>
public class Run
{
	private static Runner runner;

	protected Run()
	{
	}

	public static Run After(float seconds, Action action)
	{
		var run = new Run();
		Host().StartCoroutine(run.Wait(seconds, -1f, action));
		return run;
	}

	public static Run Every(float initialDelay, float interval, Action action)
	{
		var run = new Run();
		Host().StartCoroutine(run.Wait(initialDelay, interval, action));
		return run;
	}

	private IEnumerator Wait(float delay, float interval, Action action)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		else
		{
			yield return null;
		}
		action();
		while (interval >= 0f)
		{
			if (interval > 0f)
			{
				yield return new WaitForSeconds(interval);
			}
			else
			{
				yield return null;
			}
			action();
		}
	}

	private static Runner Host()
	{
		if (runner == null)
		{
			runner = new GameObject("Run").AddComponent<Runner>();
		}
		return runner;
	}

	private class Runner : MonoBehaviour
	{
	}
}
