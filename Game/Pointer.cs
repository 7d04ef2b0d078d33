/*
 * Slides a pointer back and forth on a looping tween, then returns it to its start position and
 * hides it when stopped.
 */
using UnityEngine;
using DG.Tweening;

public class Pointer : MonoBehaviour
{
    /// <summary>
    /// Recorded in Start and restored by the tween's OnKill callback.
    /// </summary>
    private Vector3 initialPosition;

    // Start is called before the first frame update
    void Start()
    {
        DOTween.Init();
        initialPosition = gameObject.transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void StartPointerAnim()
    {
        RTLog.Log("Start Pointer Animation");
        gameObject.SetActive(true);
        DOTween.useSmoothDeltaTime = true;
        // SetRelative makes 40 an offset from the current x, so the pointer moves 40 units right
        // and back, 0.3 s each way, with no end.
        gameObject.transform.DOLocalMoveX(40f, 0.3f)
            .SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.Linear)
            .OnKill(()=> {
                ResetPointer();
            })
            .SetId("PointerTween")
            .SetRelative();  
    }

    private void ResetPointer()
    {
        gameObject.transform.localPosition = initialPosition;
    }

    public void StopPointerAnim()
    {        
        // Killing by id fires OnKill, which resets the position before the object is hidden.
        DOTween.Kill("PointerTween");
        gameObject.SetActive(false);
    }

}
