using UnityEngine;

public class PlayerMnager : MonoBehaviour {

	//reference
	public static PlayerMnager instance;
	//variable
	public GameObject Player;
	// Use this for initialization
	void Awake () {
		// The last instance to wake becomes the static reference.
		instance = this;
	}

	
}
