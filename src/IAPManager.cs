/*
 * Tracks two in-app purchases, one unlocking levels and one unlocking a truck, by saving flags
 * through PrefCrypt and updating lock panels, buy buttons and a shared StoreValues component.
 * Awake finds StoreValues before Start restores saved purchases; OnPurchaseCompleted applies and
 * saves new ones.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPManager : MonoBehaviour
{
	public Transform[] lockpanels;

	[HideInInspector]
	public Button[] buyButtons;

	StoreValues iapValue;

	void Awake(){
		iapValue = GameObject.Find ("IAPVALUE").GetComponent<StoreValues> ();
	}

	
	void Start ()
	{
		// Needs lockpanels entries 0 and 1 and buyButtons entry 0; the length check skips this
		// only when no panels are assigned.
		if (PrefCrypt.GetBool("BuyLevels") == true && lockpanels.Length > 0) {
				lockpanels [0].gameObject.SetActive (false);
				lockpanels [1].gameObject.SetActive (false);
				buyButtons[0].interactable = false;
				iapValue.unlockLevels = true;
		}

		if (PrefCrypt.GetBool("BuyGoldenTruck") == true) {
				buyButtons[1].interactable = false;
				iapValue.goldenLive = true;
		}
	}

	public void OnPurchaseCompleted(Product product) //Purchase function handler
	{
		// A product without a receipt changes nothing.
		if(product != null && product.hasReceipt) //ensure product is legit
			switch(product.definition.id) //check which level purchased and unlocked
			{
				case "com.renvitra.supertruck_city.levels":// your product id
			lockpanels [0].gameObject.SetActive (false);
			lockpanels [1].gameObject.SetActive (false);
				PrefCrypt.SetBool("BuyLevels",true);
				buyButtons[0].interactable = false;
				// Looks the object up by name again instead of using iapValue.
				GameObject.Find ("IAPVALUE").GetComponent <StoreValues>().unlockLevels = true;
				break;
			case "com.renvitra.supertruck_city.goldentruck":// your product id
				PrefCrypt.SetBool("BuyGoldenTruck",true);
				buyButtons[1].interactable = false;
				GameObject.Find ("IAPVALUE").GetComponent <StoreValues>().goldenLive = true;
				break;			
			default:
				print("Sorry this product not defined : (");
				break;
			}
	}

    void Update()
    {
        // Escape, also the Android back button, quits.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
