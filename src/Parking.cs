/*
 * Runs a bus mission of parking stops for the level named by MadLevel.arguments. When the bus hits
 * an object tagged "Park", OnCollisionEnter freezes the bus, switches to the parking camera, adds
 * one to levelScore and sets doubleCondition. On the next frames Update reacts once to that score.
 * An odd score shows a pickup passenger and the next parking area. An even score waits two seconds
 * through DropThePasngr, then shows a drop passenger. The last stop of a level sets the static
 * MissionCompleted flag, which gameplay polls. The static park flag is cleared by DropPassenger,
 * which hands the camera and the bus controls back.
 */
using UnityEngine;
using System.Collections;

public class Parking : MonoBehaviour 
{
	public int levelScore;
	public GameObject Bus;
	/// <summary>
	/// Static and shared with DropPassenger. It is true from a Park collision until a passenger's
	/// timer clears it.
	/// </summary>
	public static bool park = false;
	public GameObject cameraParking;
	public GameObject mainCam;
	public GameObject[] pickpassengers;
	public GameObject[] DropPasenger;
	/// <summary>
	/// Set by every Park collision and cleared by Update once it has acted on the new levelScore.
	/// This makes each score branch run only once per stop.
	/// </summary>
	public static bool doubleCondition = false;
	/// <summary>
	/// Reset to false on each Park collision and set true two seconds after DropThePasngr starts,
	/// which gates the drop branches.
	/// </summary>
	bool dropThePassenger = false;
	/// <summary>
	/// Static so gameplay can read it. gameplay resets it after starting the success sequence.
	/// </summary>
	public static bool MissionCompleted = false;
	public GameObject [] ParkingsArea;
	
	// Use this for initialization
	void Start () 
	{
		// DropPasenger is indexed with the pickpassengers index, so it needs at least as many
		// entries as pickpassengers.
		for (int i = 0; i < pickpassengers.Length; i++) 
		{
			pickpassengers[i].SetActive(false);
			DropPasenger[i].SetActive(false);
		}
		for (int j = 0; j < ParkingsArea.Length; j++) 
		{
			ParkingsArea[j].SetActive(false);
		}
		cameraParking.SetActive(false);
		// Only the first parking area is visible at the start. Each later area is switched on by
		// Update after the previous stop.
		ParkingsArea[0].SetActive(true);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// This runs every frame while park is false, so the main camera and a free bus are forced
		// back as soon as DropPassenger clears park.
		if(park == false){
			mainCam.SetActive(true);
			cameraParking.SetActive(false);

			// Clearing the constraints undoes the FreezeAll set in OnCollisionEnter.
			Bus.rigidbody.constraints = RigidbodyConstraints.None ;
		}

		// Each level block maps a score to a step. L1 has a single passenger: score 1 shows the
		// pickup passenger and ParkingsArea[1], and score 2 shows the drop passenger and completes
		// the mission.
		if(MadLevelManager.MadLevel.arguments == "L1"){
	if(levelScore == 1 && doubleCondition == true)
		{
			pickpassengers[0].SetActive(true);
			doubleCondition = false;
			ParkingsArea[1].SetActive(true);
		}
		if(levelScore == 2 && doubleCondition == true)
		{
			// doubleCondition stays true until dropThePassenger turns true, so this branch runs
			// again every frame during the two-second wait and calls StartCoroutine each time.
			StartCoroutine("DropThePasngr");
			if(dropThePassenger == true){
				DropPasenger[0].SetActive(true);
				doubleCondition = false;
				MissionCompleted = true;
			}

		}
		}

		// In L2, L3, L4 and L7 there are two passengers over four stops. Trace: score 1 shows area
		// 1 and passenger 0. Score 2 shows area 2 and drop 0. Score 3 shows area 3 and passenger
		// 1. Score 4 shows drop 1 and sets MissionCompleted.
		if(MadLevelManager.MadLevel.arguments == "L2"){
			if(levelScore == 1 && doubleCondition == true)
			{
				ParkingsArea[1].SetActive(true);
				pickpassengers[0].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 2 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					ParkingsArea[2].SetActive(true);
					DropPasenger[0].SetActive(true);
					doubleCondition = false;
				}
				
			}
			if(levelScore == 3 && doubleCondition == true)
			{
				ParkingsArea[3].SetActive(true);
				pickpassengers[1].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 4 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					DropPasenger[1].SetActive(true);
					doubleCondition = false;
					MissionCompleted = true;
				}
				
			}
		}

		if(MadLevelManager.MadLevel.arguments == "L3"){
			if(levelScore == 1 && doubleCondition == true)
			{
				ParkingsArea[1].SetActive(true);
				pickpassengers[0].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 2 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					ParkingsArea[2].SetActive(true);
					DropPasenger[0].SetActive(true);
					doubleCondition = false;
				}
				
			}
			if(levelScore == 3 && doubleCondition == true)
			{
				ParkingsArea[3].SetActive(true);
				pickpassengers[1].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 4 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					DropPasenger[1].SetActive(true);
					doubleCondition = false;
					MissionCompleted = true;
				}
				
			}
		}

		if(MadLevelManager.MadLevel.arguments == "L4"){
			if(levelScore == 1 && doubleCondition == true)
			{
				ParkingsArea[1].SetActive(true);
				pickpassengers[0].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 2 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					ParkingsArea[2].SetActive(true);
					DropPasenger[0].SetActive(true);
					doubleCondition = false;
				}
				
			}
			if(levelScore == 3 && doubleCondition == true)
			{
				ParkingsArea[3].SetActive(true);
				pickpassengers[1].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 4 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					DropPasenger[1].SetActive(true);
					doubleCondition = false;
					MissionCompleted = true;
				}
				
			}
		}

		// Three passengers over six stops use parking areas 1 to 5. Only score 6 sets
		// MissionCompleted. L9 and L10 repeat this block exactly.
		if(MadLevelManager.MadLevel.arguments == "L5"){
			if(levelScore == 1 && doubleCondition == true)
			{
				ParkingsArea[1].SetActive(true);
				pickpassengers[0].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 2 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					ParkingsArea[2].SetActive(true);
					DropPasenger[0].SetActive(true);
					doubleCondition = false;
				}
				
			}
			if(levelScore == 3 && doubleCondition == true)
			{
				ParkingsArea[3].SetActive(true);
				pickpassengers[1].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 4 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					ParkingsArea[4].SetActive(true);
					DropPasenger[1].SetActive(true);
					doubleCondition = false;
				}
				
			}
			if(levelScore == 5 && doubleCondition == true)
			{
				ParkingsArea[5].SetActive(true);
				pickpassengers[2].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 6 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					DropPasenger[2].SetActive(true);
					doubleCondition = false;
					MissionCompleted = true;
				}
				
			}
		}

		// A single passenger, but this drop also switches on ParkingsArea[2] as it completes the
		// mission.
		if(MadLevelManager.MadLevel.arguments == "L6"){
			if(levelScore == 1 && doubleCondition == true)
			{
				ParkingsArea[1].SetActive(true);
				pickpassengers[0].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 2 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					ParkingsArea[2].SetActive(true);
					DropPasenger[0].SetActive(true);
					doubleCondition = false;
					MissionCompleted = true;
				}
				
			}
		}

		if(MadLevelManager.MadLevel.arguments == "L7"){
			if(levelScore == 1 && doubleCondition == true)
			{
				ParkingsArea[1].SetActive(true);
				pickpassengers[0].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 2 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					ParkingsArea[2].SetActive(true);
					DropPasenger[0].SetActive(true);
					doubleCondition = false;
				}
				
			}
			if(levelScore == 3 && doubleCondition == true)
			{
				ParkingsArea[3].SetActive(true);
				pickpassengers[1].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 4 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					DropPasenger[1].SetActive(true);
					doubleCondition = false;
					MissionCompleted = true;
				}
				
			}
		}

		// Same as L2, except that the final drop also switches on ParkingsArea[4].
		if(MadLevelManager.MadLevel.arguments == "L8"){
			if(levelScore == 1 && doubleCondition == true)
			{
				ParkingsArea[1].SetActive(true);
				pickpassengers[0].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 2 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					ParkingsArea[2].SetActive(true);
					DropPasenger[0].SetActive(true);
					doubleCondition = false;
				}
				
			}
			if(levelScore == 3 && doubleCondition == true)
			{
				ParkingsArea[3].SetActive(true);
				pickpassengers[1].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 4 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					ParkingsArea[4].SetActive(true);
					DropPasenger[1].SetActive(true);
					doubleCondition = false;
					MissionCompleted = true;
				}
				
			}
		}
		
		
		if(MadLevelManager.MadLevel.arguments == "L9"){
			if(levelScore == 1 && doubleCondition == true)
			{
				ParkingsArea[1].SetActive(true);
				pickpassengers[0].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 2 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					ParkingsArea[2].SetActive(true);
				DropPasenger[0].SetActive(true);
				doubleCondition = false;
				}
				
			}
			if(levelScore == 3 && doubleCondition == true)
			{
				ParkingsArea[3].SetActive(true);
				pickpassengers[1].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 4 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					ParkingsArea[4].SetActive(true);
				DropPasenger[1].SetActive(true);
				doubleCondition = false;
				}
				
			}
			if(levelScore == 5 && doubleCondition == true)
			{
				ParkingsArea[5].SetActive(true);
				pickpassengers[2].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 6 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					DropPasenger[2].SetActive(true);
				doubleCondition = false;
				MissionCompleted = true;
				}
				
			}
		}

		if(MadLevelManager.MadLevel.arguments == "L10"){
			if(levelScore == 1 && doubleCondition == true)
			{
				ParkingsArea[1].SetActive(true);
				pickpassengers[0].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 2 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					ParkingsArea[2].SetActive(true);
				DropPasenger[0].SetActive(true);
				doubleCondition = false;
				}
				
			}
			if(levelScore == 3 && doubleCondition == true)
			{
				ParkingsArea[3].SetActive(true);
				pickpassengers[1].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 4 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					ParkingsArea[4].SetActive(true);
				DropPasenger[1].SetActive(true);
				doubleCondition = false;
				}
				
			}
			if(levelScore == 5 && doubleCondition == true)
			{
				ParkingsArea[5].SetActive(true);
				pickpassengers[2].SetActive(true);
				doubleCondition = false;
			}
			if(levelScore == 6 && doubleCondition == true)
			{
				StartCoroutine("DropThePasngr");
				if(dropThePassenger == true){
					DropPasenger[2].SetActive(true);
				doubleCondition = false;
				MissionCompleted = true;
				}
				
			}
		}
	
	}

	/// <summary>
	/// Fires once per physical contact. Only objects tagged "Park" count as a stop.
	/// </summary>
	void OnCollisionEnter(Collision col)
	{
		
		if(col.gameObject.tag == "Park")
		{
			// Resetting this makes each drop wait a fresh two seconds instead of reusing the flag
			// from the previous drop.
			dropThePassenger = false;
			park = true;
			Bus.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
			cameraParking.SetActive(true);
			 mainCam.SetActive(false);
			// Setting doubleCondition together with the score increment lets the next Update act
			// once on the new levelScore.
			doubleCondition = true;

			levelPointPlus();
			// Deactivating the zone stops a second contact from adding to levelScore for the same
			// stop.
			col.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Waits one second, then freezes the bus the same way a Park collision does.
	/// </summary>
	IEnumerator StopCar(){

		yield return new WaitForSeconds(1f);
		Bus.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
	}

	void levelPointPlus(){
		levelScore ++;

	}

	/// <summary>
	/// WaitForSeconds runs on scaled time, so a paused game, with timeScale 0, also holds back the
	/// drop.
	/// </summary>
	IEnumerator DropThePasngr(){

		yield return new WaitForSeconds(2f);
		dropThePassenger = true;
		
	}
}
