using UnityEngine;


[ExecuteInEditMode]
public class StyledUIBase : MonoBehaviour 
{
    /// <summary>
    /// Must be assigned, with the needed sub-skin, before Awake, since OnSkinUI reads it
    /// immediately.
    /// </summary>
    public RTUISkin skinData;

	protected virtual void OnSkinUI() {
		
	}

	// Use this for initialization
	public virtual void Start () {
		
	}
	
    // Called when the object becomes enabled and active
	public virtual void OnEnable() {
        
    }

	// Called when the object becomes disabled and inactive
	public virtual void OnDisable() {
        
    }

    // Called when the object is initialized.
	public virtual void Awake() {
        OnSkinUI();
    }

    // Called when the values are edited in the UI.
	public virtual void OnValidate() {
        OnSkinUI();
    }
}
