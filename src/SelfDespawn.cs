using UnityEngine;

/// <summary>
/// Despawns this object through TrashMan once lifeTime seconds pass after it is enabled,
/// also when the pool spawns it again.
/// </summary>
public class SelfDespawn : MonoBehaviour
{
	public float lifeTime = 1.0f;

	void OnEnable()
	{
		Run.After(lifeTime, delegate
		          {
			TrashMan.despawn(gameObject);
		});
	}
}
