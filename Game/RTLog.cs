using UnityEngine;

public class RTLog : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Thin wrapper so all logging goes through one place.
	/// </summary>
	public static void Log(System.Object obj){
		Debug.Log (obj);
	}

	/// <summary>
	/// Does nothing, so calls to it have no effect.
	/// </summary>
	public static void tLog(System.Object obj){
	}
}
