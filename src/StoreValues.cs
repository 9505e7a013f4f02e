using UnityEngine;

/// <summary>
/// On the object named IAPVALUE: what has been bought, as IAPManager found it, for the level to read.
/// The first one is kept across scene loads, so a purchase made in the menu reaches the levels; a
/// later scene's own IAPVALUE is dropped.
/// </summary>
public class StoreValues : MonoBehaviour
{
    public bool unlockLevels;
    public bool goldenLive;

    static StoreValues kept;

    void Awake()
    {
        if (kept && kept != this) {
            gameObject.SetActive(false);
            Destroy(gameObject);
            return;
        }
        kept = this;
        DontDestroyOnLoad(gameObject);
    }
}
