using UnityEngine;

/// <summary>
/// On the object named IAPVALUE: what has been bought, as IAPManager found it, for the level to read.
/// </summary>
public class StoreValues : MonoBehaviour
{
    public bool unlockLevels;
    public bool goldenLive;
}
