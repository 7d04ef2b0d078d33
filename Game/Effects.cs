using UnityEngine;

public class Effects : MonoBehaviour
{//this script is attached to effects
 //script for destroying games object
    void Destroy()
    {
        // Passes an argument, so this calls Object.Destroy, not this method.
        Destroy(this.gameObject);
    }
}
