/*
 * Shows and hides UI in two ways. Animator panels open by clearing a Close bool and close by
 * setting it; a coroutine then deactivates them once the End state is reached. Slide-in panels
 * move with DOTween by negating their anchored Y over time seconds, behind a black backdrop. Once
 * a slide-in ends, tapping the backdrop sends the panel back off screen.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScreenManager : MonoBehaviour
{
    const string k_ClosedStateName = "End";

    int m_CloseParameterId;

    public GameObject mBlackPanel;
    public AudioClip mButtonClick;
    public float time = 0.2f;

    public event Action ObjectActivated;
    public event Action ObjectDeActivated;

    public void OnEnable()
    {
        DOTween.Init();
        if(mBlackPanel != null) {
            mBlackPanel.SetActive(false);
        }
        // The parameter hash is computed only here, so OpenPanel and ClosePanel rely on OnEnable
        // having run.
        m_CloseParameterId = Animator.StringToHash("Close");
    }

    public void OpenPanel(Animator anim)
    {
        SoundManager.instance.PlayClip(mButtonClick);
        anim.gameObject.SetActive(true);
        // Clearing Close stops a close animation still running from deactivating the panel.
        anim.SetBool(m_CloseParameterId, false);
        // As the last sibling, the panel draws above the other children.
        anim.transform.SetAsLastSibling();
    }

    public void ClosePanel(Animator anim)
    {
        if(anim == null) {
            return;
        }
        SoundManager.instance.PlayClip(mButtonClick);
        anim.SetBool(m_CloseParameterId, true);

        StartCoroutine(DisablePanelDeleyed(anim));
    }

    public void GetOffScreen(RectTransform rt)
    {
        GetOffScreen(rt, true);
    }

    public void GetOffScreen(RectTransform rt, bool animate)
    {
        if(ObjectDeActivated != null) {
            ObjectDeActivated();
        }
        SoundManager.instance.PlayClip(mButtonClick);
        mBlackPanel.GetComponent<Button>().onClick.RemoveAllListeners();

        if(animate) {
            // Example: a panel at anchored Y 800 slides to -800, and a later GetOnScreen slides it
            // back to 800, so show and hide alternate between the same two positions.
            rt.DOAnchorPosY(-rt.anchoredPosition.y, time, false).SetEase(Ease.Linear).OnComplete(() =>
            {
                mBlackPanel.SetActive(false);
                rt.gameObject.SetActive(false);
            });
            return;
        }
        // Mirrored at once, as the slide would, so the next GetOnScreen slides it back in.
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -rt.anchoredPosition.y);
        mBlackPanel.SetActive(false);
        rt.gameObject.SetActive(false);
    }

    public void GetOnScreen(RectTransform rt)
    {
        GetOnScreen(rt, true);
    }

    public void GetOnScreen(RectTransform rt, bool removeOnTouch)
    {
        rt.gameObject.SetActive(true);
        SoundManager.instance.PlayClip(mButtonClick);
        if(ObjectActivated != null) {
            ObjectActivated();
        }
        mBlackPanel.SetActive(true);
        // Old backdrop listeners are dropped so one tap cannot fire several hides; the new
        // listener is added only after the slide, so taps during the slide do nothing.
        mBlackPanel.GetComponent<Button>().onClick.RemoveAllListeners();
        rt.DOAnchorPosY(-rt.anchoredPosition.y, time, false).SetEase(Ease.Linear).OnComplete(() =>
        {
            mBlackPanel.GetComponent<Button>().onClick.AddListener(() =>
            {
                // With removeOnTouch false, a tap on the backdrop does nothing.
                if(removeOnTouch) {
                    GetOffScreen(rt);
                }
            });
        });
    }

    IEnumerator DisablePanelDeleyed(Animator anim)
    {
        bool closedStateReached = false;
        bool wantToClose = true;
        // Runs every frame: the End state is read only while layer 0 is not mid-transition. The
        // loop also stops if OpenPanel has cleared Close, and then the panel stays active.
        while(!closedStateReached && wantToClose) {
            if(!anim.IsInTransition(0)) {
                closedStateReached = anim.GetCurrentAnimatorStateInfo(0).IsName(k_ClosedStateName);
            }

            wantToClose = anim.GetBool(m_CloseParameterId);

            yield return new WaitForEndOfFrame();
        }

        if(wantToClose) {
            anim.gameObject.SetActive(false);
        }
    }

    public void ChangeScreen(string sceneName)
    {
        ChangeScene.ToScreen(sceneName);
    }
}
