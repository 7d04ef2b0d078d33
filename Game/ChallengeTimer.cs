using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Drives the countdown and result animations; tweens are named so that success or failure can kill
/// them early.
/// </summary>
public class ChallengeTimer : MonoBehaviour
{
    //the actual timer
    public Image mTimer;
    //childs is an Image , therefore GetComponent doesn't work
    public Image mChallengeBackground;
    //timer container
    public GameObject mChallenegeObject;
    //reward container
    public GameObject mSuccess;
    //failure container
    public GameObject mFailure;
    //sounds
    public AudioSource mAudioSource;
    public AudioClip mSuccessClip, mFailureCilp, mTimerClip;
    //the challenge icon container
    public Image mChallengeImage;


    private void Start()
    {
        //by default its off
        HideChallengeUI();
        //to initialize dotween
        DOTween.Init();
    }
    /// <summary>
    /// all the animation for timer is here
    /// </summary>
    public void AnimateTimer(long time)
    {
        //show the timer container
        mChallenegeObject.SetActive(true);

        //set the challenge image
        mChallengeImage.sprite = GetComponent<ChallengeManager>().GetCurrentChallenge().GetSprite(); 

        //get timer to original state
        mChallenegeObject.transform.localScale = Vector3.one;
        mTimer.fillAmount = 1f;

        //for the red part of the timer
        mTimer.DOFillAmount(1f - ((time - 5f) / time), (time - 5f)).SetId("ChallengeTimer1").SetEase(Ease.Linear).OnComplete(() => 
        {
            //to play sound and fx for last 5 seconds
            mAudioSource.clip = mTimerClip;
            mAudioSource.Play();

            mTimer.DOFillAmount(0, 5).SetId("ChallengeTimer2").SetEase(Ease.Linear).OnComplete(()=>
            {
                OnFinish();
            });
        });

    }
    /// <summary>
    /// When the challenge is won
    /// </summary>
    public void CancelTimerOnSuccess()
    {
        //as we are canceling the timers
        DOTween.Kill("ChallengeTimer1");
        DOTween.Kill("ChallengeTimer2");

        //make the background visible
        mChallengeBackground.enabled = true;

        //first shrink the timer object
        mChallenegeObject.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            //then animate success
            GetComponent<ChallengeManager>().TimerOver();
            mSuccess.SetActive(true);
            mSuccess.GetComponent<Transform>().localScale = Vector3.zero;

            //to play sound and fx for when challenge is won
            mAudioSource.clip = mSuccessClip;
            mAudioSource.Play();

            //for animation
            Sequence seq = DOTween.Sequence();
            //play the initial animation
            seq.Append(mSuccess.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.Linear));
            //wait for the speical animation to also complete before some other animation playing
            seq.AppendInterval(1.5f);
            seq.OnComplete(HideChallengeUI);
        });
        
    }
    /// <summary>
    /// Do this when the challenge is failed
    /// </summary>
    public void CancelTimerOnFailure()
    {
        //cancel the timers
        DOTween.Kill("ChallengeTimer1");
        DOTween.Kill("ChallengeTimer2");

        mChallengeBackground.enabled = true;

        mChallenegeObject.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            GetComponent<ChallengeManager>().TimerOver();
            mFailure.SetActive(true);
            mFailure.GetComponent<Transform>().localScale = Vector3.zero;

            //to play sound and fx when the challenge is failed
            mAudioSource.clip = mFailureCilp;
            mAudioSource.Play();

            //for timing before some other animation starts
            Sequence seq = DOTween.Sequence();
            seq.Append(mFailure.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear));
            //wait for the speical animation to also complete before some other animation playing
            seq.AppendInterval(1.5f);
            seq.OnComplete(HideChallengeUI);
        });
        
    }
    /// <summary>
    /// When timer overs
    /// </summary>
    public void OnFinish()
    {
        // Escape is won by surviving until time runs out; every other challenge fails when the
        // timer ends.
        if(GetComponent<ChallengeManager>().GetCurrentChallenge() == GetComponent<ChallengeManager>().mChallenges[ChallengeManager.ESCAPECHALLENGE])
        {
            //for escape challenge success is judged not by pawn going to home ,but by time runs out
            GetComponent<ChallengeManager>().ChallengeSuccess();
        }
        else
        {
            CancelTimerOnFailure();
        }
        
    }
    /// <summary>
    /// To hide the background and the challenge object
    /// </summary>
    public void HideChallengeUI()
    {
        mChallengeBackground.enabled = false;
        mChallenegeObject.SetActive(false);
        mSuccess.SetActive(false);
        mFailure.SetActive(false);
    }

}
