using UnityEngine;

/// <summary>
/// Despawns this object through TrashMan once lifeTime seconds pass after Start.
/// </summary>
public class SelfDespawn : MonoBehaviour
{
	public float lifeTime = 1.0f;

	void Start()
	{
		Run.After(lifeTime, delegate
		          {
			TrashMan.despawn(gameObject);
		});
	}
}
