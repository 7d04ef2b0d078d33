using UnityEngine;
using DG.Tweening; //@DOTween (HOTween v2) required - visit to http://dotween.demigiant.com/download.php
using UnityEngine.UI;
using System;

/// <summary>
/// Moves a pawn with a hop or slide and shows a coloured burst where it lands.
/// </summary>
public class PawnHop : MonoBehaviour
{

    public Transform pawn;
    public AudioClip mPawnHopClip;
    public float duration = .1f;

    GameObject hopEffect;
    GameObject hEffect;

    // Use this for initialization
    void Start()
    {
        DOTween.Init();
        hopEffect = Resources.Load("Prefabs/HopEffect") as GameObject;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Slide(Transform target, Color hopColour)
    {
        // Sliding takes three quarters of a hop's duration; no sound or effect.
        pawn.DOMove(target.position, duration * 3 / 4);
    }

    public void Hop(Transform target, Color hopColour)
    {
        SoundManager.instance.PlayClip(mPawnHopClip);
        // Move and scale run in parallel over the same duration.
        pawn.DOMove(target.position, duration).SetId("pawnmove");
        Sequence mySequence = DOTween.Sequence().SetId("pawnsequence");
        // Scale the pawn up:
        mySequence.Append(pawn.DOScale(pawn.localScale*1.4f, duration / 2));
        // Scale the pawn back:
        mySequence.Append(pawn.DOScale(Vector3.one, duration / 2));

        // Add a 0.05 second interval at the end of the sequence:
        mySequence.AppendInterval(0.05f);

        // Add an Action to be called when the whole sequence ends:
        mySequence.AppendCallback(() => ShowHopEffect(target, hopColour));
    }

    private void ShowHopEffect(Transform target, Color hopColour)
    {
        // The effect is parented to the target tile.
        hEffect = Instantiate(hopEffect, target);
        GameObject effect = hEffect;
        hEffect.GetComponent<Image>().color = hopColour;
        Sequence mySequence = DOTween.Sequence().SetId("callbacksequence");
        hEffect.transform.localScale = Vector3.one;
        mySequence.Append(hEffect.transform.DOScale(Vector3.one, 0.2f));
        mySequence.OnComplete(() =>
        {
            Destroy(effect);
            // Only the latest effect is tracked (for KillTween); each burst destroys its own.
            if (hEffect == effect)
            {
                hEffect = null;
            }
        });
    }


    public void KillTween()
    {
        
        // Each cleanup step is in its own try so one failure does not skip the rest.
        try
        {
            // Ids are shared, so this stops hop tweens for every pawn.
            DOTween.Kill("pawnmove", false);
            DOTween.Kill("pawnsequence", false);
            DOTween.Kill("callbacksequence", false);
        }
        catch (Exception e)
        {
            RTLog.Log("kill tween exception : "+e.Message);
        }

        try
        {
            pawn.gameObject.transform.localScale = Vector3.one;
        }
        catch (Exception)
        {
        }

        try
        {
            if (hEffect != null)
            {
                Destroy(hEffect);
            }
            hEffect = null;
        }
        catch (Exception)
        {
        }
    }

}
