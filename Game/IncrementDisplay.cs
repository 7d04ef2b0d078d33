/*
 * Shows a "+N" label whose panel slides down 50 units over one second, holds for mTime seconds,
 * then slides back over one second. For N = 20 and mTime = 2 it reads "+20" and runs 4 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IncrementDisplay : MonoBehaviour {

    public Text mXpValue;
    public Text mSpValue;
    public RectTransform mDisplay;
    public float mTime;

    public void ShowSpIncrement(long mSpIncrement) {

        Sequence mSequence = DOTween.Sequence();
        mSpValue.text = "+" + mSpIncrement.ToString();
        // Resetting to zero makes each call start from the rest position, even if an earlier
        // sequence moved the panel.
        mDisplay.anchoredPosition = Vector3.zero;
        mSequence.Append(mDisplay.DOAnchorPosY(-50, 1f).SetEase(Ease.Linear));
        mSequence.AppendInterval(mTime);
        mSequence.Append(mDisplay.DOAnchorPosY(0, 1f).SetEase(Ease.Linear));
    }
}
