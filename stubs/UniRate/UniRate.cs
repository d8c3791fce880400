// Stand-in for the UniRate rating prompt: there is no app store, so a rating request is only logged.
using UnityEngine;

public class UniRate
{
    static UniRate instance;

    public static UniRate Instance
    {
        get { return instance ?? (instance = new UniRate()); }
    }


    public void RateIfNetworkAvailable()
    {
        Debug.Log("[UniRate] rate page requested (no app store in this build)");
    }
}
