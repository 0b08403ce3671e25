/*
 * Reports internet whenever Unity's reachability is anything but NotReachable.
 */
using UnityEngine;

public class SkeletonIRVExample : MonoBehaviour
{
    public static bool HasInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
