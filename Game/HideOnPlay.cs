using UnityEngine;

public class HideOnPlay : MonoBehaviour {

    // Start is called before the first frame update
    private void Start()
    {
        // Visible while editing and hidden once play starts; Awake and OnEnable have already run.
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    private void Update()
    {
        
    }
}
