/*
 * Spawns AI traffic cars at fixed points while the player's vehicle is inside this object's
 * trigger. Start runs AISpawn on a repeating timer, which picks a spawn index. ChooseSpawnLocation
 * then instantiates a random prefab at that point if the spot is clear and parents it under this
 * object. Update counts those children to flag a jam, and each spawn schedules DelayCheck, which
 * removes children that have stopped without being hit. The trigger callbacks set spawnAI, which
 * gates every spawn.
 */
using UnityEngine;

public class AIManager : MonoBehaviour {

	//MAIN
	public Transform[] spawnPonits;
	/// <summary>
	/// ChooseSpawnLocation handles only indices 0 to 7, so an index above 7 spawns nothing.
	/// </summary>
	public GameObject[] AIVehicles;
	public Transform[] wayPoints;
	private GameObject aiVehicle;
	public float spawnRadius;
	public float spawnDelay;
	[HideInInspector]
	public int randomNum;
	[HideInInspector]
	public int carLiveCount;
	public bool spawnAI;
	private bool trafficJammed;
	[HideInInspector]
	public int startNum;
	[HideInInspector]
	public int endNum;
	public bool childCollider;
	
	// Use this for initialization
	void Start () {
		// The first call is at time 0, then every spawnDelay seconds. The interval is passed by
		// value here, so later edits to spawnDelay don't change it.
		InvokeRepeating("AISpawn", 0.0f, spawnDelay);
	}

	void OnTriggerStay(Collider other){

		// The vehicle's collider sits on a child, so the controller is looked up on its parent.
		if(other.tag == "Vehicle" && other.transform.parent.GetComponent<RCC_CarControllerV3>()){

			// While the vehicle stays inside, spawning follows its canControl flag.
			if(other.transform.parent.GetComponent<RCC_CarControllerV3>().canControl == false){
				spawnAI = false;
			} else {
				spawnAI = true;
			}
		}

	}

	void OnTriggerExit(Collider other){
		
		if(other.tag == "Vehicle" && other.transform.parent.GetComponent<RCC_CarControllerV3>()){
			spawnAI = false;
			
		}
		
	}

	void OnTriggerEnter(Collider other){

		if(other.tag == "Vehicle" && other.transform.parent.GetComponent<RCC_CarControllerV3>()){
			spawnAI = true;
			
		}
		
	}

	void AISpawn(){

		if (spawnAI && !trafficJammed) {

			if(childCollider){
				// Integer Random.Range excludes endNum, so with startNum 2 and endNum 4 the index
				// is 2 or 3.
				randomNum = Random.Range(startNum, endNum);
				// These checks cap the index at endNum - 1 when endNum is 2, 4, 6 or 8.
				if(endNum == 2){
					if(randomNum > 1){
						randomNum = 1;
					}
				}
				if(endNum == 4){
					if(randomNum > 3){
						randomNum = 3;
					}
				}
				if(endNum == 6){
					if(randomNum > 5){
						randomNum = 5;
					}
				}
				if(endNum == 8){
					if(randomNum > 7){
						randomNum = 7;
					}
				}
				ChooseSpawnLocation();
			} else {
				// Any spawn point can be chosen here, but ChooseSpawnLocation acts only on indices
				// 0 to 7.
				randomNum = Random.Range(0, spawnPonits.Length);
				ChooseSpawnLocation();
			}

		}
	}
	
	public void ChooseSpawnLocation(){

		// The overlap sphere is centred 0.8 units above the spawn point.
		Vector3 height = new Vector3 (0f, 0.8f, 0f);
		// The mask ~0 tests every layer, so a car still standing on the spawn point blocks it; triggers
		// are ignored.
		if( !Physics.CheckSphere(spawnPonits[randomNum].position + height, spawnRadius, ~0 , QueryTriggerInteraction.Ignore)){
			
			
			switch (randomNum){
				
			case 0:
				aiVehicle = (GameObject)Instantiate(AIVehicles[Random.Range(0, AIVehicles.Length)], spawnPonits[0].position, spawnPonits[0].rotation);
				// Parenting under this object makes the car count toward childCount in Update and
				// puts it in DelayCheck's loop.
				aiVehicle.transform.SetParent(transform);
				// DelayCheck runs after two thirds of spawnDelay, e.g. 2 s for a 3 s delay. It
				// scans all children, not only this car.
				Invoke ("DelayCheck", spawnDelay/1.5f);
				carLiveCount++;
				
				break;
				
			case 1:
				aiVehicle = (GameObject)Instantiate(AIVehicles[Random.Range(0, AIVehicles.Length)], spawnPonits[1].position, spawnPonits[1].rotation);
				aiVehicle.transform.SetParent(transform);
				Invoke ("DelayCheck", spawnDelay/1.5f);
				carLiveCount++;
				
				break;
				
			case 2:
				aiVehicle = (GameObject)Instantiate(AIVehicles[Random.Range(0, AIVehicles.Length)], spawnPonits[2].position, spawnPonits[2].rotation);
				aiVehicle.transform.SetParent(transform);
				Invoke ("DelayCheck", spawnDelay/1.5f);
				carLiveCount++;
				
				break;
				
			case 3:
				aiVehicle = (GameObject)Instantiate(AIVehicles[Random.Range(0, AIVehicles.Length)], spawnPonits[3].position, spawnPonits[3].rotation);
				aiVehicle.transform.SetParent(transform);
				Invoke ("DelayCheck", spawnDelay/1.5f);
				carLiveCount++;
				
				break;
				
			case 4:
				aiVehicle = (GameObject)Instantiate(AIVehicles[Random.Range(0, AIVehicles.Length)], spawnPonits[4].position, spawnPonits[4].rotation);
				aiVehicle.transform.SetParent(transform);
				Invoke ("DelayCheck", spawnDelay/1.5f);
				carLiveCount++;
				
				break;
				
			case 5:
				aiVehicle = (GameObject)Instantiate(AIVehicles[Random.Range(0, AIVehicles.Length)], spawnPonits[5].position, spawnPonits[5].rotation);
				aiVehicle.transform.SetParent(transform);
				Invoke ("DelayCheck", spawnDelay/1.5f);
				carLiveCount++;
				
				break;
				
			case 6:
				aiVehicle = (GameObject)Instantiate(AIVehicles[Random.Range(0, AIVehicles.Length)], spawnPonits[6].position, spawnPonits[6].rotation);
				aiVehicle.transform.SetParent(transform);
				Invoke ("DelayCheck", spawnDelay/1.5f);
				carLiveCount++;
				
				break;
				
			case 7:
				aiVehicle = (GameObject)Instantiate(AIVehicles[Random.Range(0, AIVehicles.Length)], spawnPonits[7].position, spawnPonits[7].rotation);
				aiVehicle.transform.SetParent(transform);
				Invoke ("DelayCheck", spawnDelay/1.5f);
				carLiveCount++;
				
				break;

			}
		}
	}
	
	/// <summary>
	/// Assumes every child carries a Rigidbody, an RCC_AICarController and an RCC_CarControllerV3.
	/// A car is removed only if its velocity is exactly zero, it has not been hit and it is still
	/// controllable.
	/// </summary>
	void DelayCheck(){
		foreach(Transform child in transform){
			
			if(child.GetComponent<Rigidbody>().velocity == Vector3.zero){

				if(child.GetComponent<RCC_AICarController>().carHit == false){

					if(child.GetComponent<RCC_CarControllerV3>().canControl == true){
						Destroy(child.gameObject);
						carLiveCount--;
					}

				}

			}
		}
		
	}

	// Update is called once per frame
	void Update () {
		// With four or more cars under this object, AISpawn does nothing until some are destroyed.
		if (transform.childCount >= 4) {
			trafficJammed = true;
		} else {
			trafficJammed = false;
		}

	}
	
}
