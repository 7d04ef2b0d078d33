/*
 * Hides its own GameObject as soon as it wakes.
 */
using UnityEngine;

public class DeactivateMe : MonoBehaviour {
	void Awake(){
	gameObject.SetActive(false);
	}
}
