using UnityEngine;

/// <summary>
/// Sets the agent's destination every frame so it keeps tracking a target that moves.
/// </summary>
public class Follow : MonoBehaviour {

	public Transform m_Target;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		GetComponent<NavMeshAgent>().destination = m_Target.position;
	}
}
