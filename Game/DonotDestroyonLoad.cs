using UnityEngine;

public class DonotDestroyonLoad : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Survives scene loads; reloading the scene that holds it adds another copy.
		DontDestroyOnLoad(this.gameObject);
	}

}
