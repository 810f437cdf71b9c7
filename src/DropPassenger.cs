/*
 * Walks a passenger toward target, turning to face it every frame. After four seconds it switches
 * to the idle animation, clears Parking.park and hides dropfalse.
 */
using UnityEngine;
using System.Collections;

public class DropPassenger : MonoBehaviour {

	Animation anim;
	public Transform target;
	public float speed;
	public  bool stopWalk = false;

	public GameObject dropfalse;
	// Use this for initialization
	void Start () {
	anim = GetComponent<Animation>();
		
	}
	
	// Update is called once per frame
	void Update () {
		
	transform.LookAt(target);

		if(stopWalk == false){
			StartCoroutine("idleTrue");
			anim.Play("WalkForward");
		
			// MoveTowards limits each frame's travel to speed times the frame time and never goes
			// past target.
			var step = speed * Time.deltaTime;
			transform.position = Vector3.MoveTowards(transform.position, target.position, step);
		}
		else{
			anim.Play ("Idle1");
		}
		
	}


	IEnumerator idleTrue(){

		yield return new WaitForSeconds(4f);
		stopWalk = true;
		Parking.park = false;
		dropfalse.SetActive(false);

	}
}
