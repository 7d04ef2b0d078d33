using Gamekit2D;
using UnityEngine;

public class PlayerMigrate : MonoBehaviour
{
    
    public Transform dropPoint;
    public GameObject mPlayer;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        
            // Any collision moves the player to dropPoint's x, keeping height and forcing z to 0.
            mPlayer.transform.position = new Vector3(dropPoint.position.x, mPlayer.transform.position.y, 0);
    }
}
