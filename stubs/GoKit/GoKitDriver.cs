// Stand-in for GoKit's hidden driver: a MonoBehaviour whose Update advances every tween by Time.deltaTime.
using UnityEngine;

internal class GoKitDriver : MonoBehaviour
{
    void Update()
    {
        Go.update(Time.deltaTime);
    }

    void OnDestroy()
    {
        Go.driverDestroyed(this);
    }
}
