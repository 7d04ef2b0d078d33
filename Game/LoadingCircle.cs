/*
 * Spins this object's RectTransform about Z at rotateSpeed degrees per second, scaled by frame
 * time.
 */
using UnityEngine;

public class LoadingCircle : MonoBehaviour
{
	private RectTransform rectComponent;
	public float rotateSpeed = 300f;

	private void Start()
	{
		rectComponent = GetComponent<RectTransform>();
	}

	private void Update()
	{
		rectComponent.Rotate(0f, 0f, rotateSpeed * Time.deltaTime);
	}
}
