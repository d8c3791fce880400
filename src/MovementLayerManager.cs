using UnityEngine;

/// <summary>
/// The layer above the screens: UI elements are moved under it while they fly from one place to
/// another, so they are drawn over everything else.
/// </summary>
public class MovementLayerManager : zfMonoBehaviourSingleton<MovementLayerManager>
{
}
