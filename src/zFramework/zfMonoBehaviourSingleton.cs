using UnityEngine;

/// <summary>
/// Base of the scene managers: one live instance per type, reached through Instance or _.
/// The instance registers itself in Awake and leaves in OnDestroy. Read before its Awake ran (its
/// object may still be inactive), the live object of that type in the scene is looked up instead.
/// </summary>
public abstract class zfMonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>(true);
			}
			return instance;
		}
	}

	public static T _
	{
		get { return Instance; }
	}

	protected virtual void Awake()
	{
		instance = this as T;
	}

	protected virtual void OnDestroy()
	{
		if (instance == this as T)
		{
			instance = null;
		}
	}
}
