using UnityEngine;

/// <summary>
/// The in-app purchase side. count is the index of the vehicle the player chose; nothing here buys,
/// so it stays 0, the free vehicle.
/// </summary>
public class inappurchase : MonoBehaviour {

	public static int count = 0;
}
