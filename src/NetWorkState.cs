/*
 * Treats the device as online unless Unity reports internet NotReachable.
 */
using UnityEngine;

public class NetWorkState
{
    public static bool IsOnline()
    {
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        return true;
    }
}
