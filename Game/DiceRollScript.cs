/*
 * Animates a die to show a chosen face and returns that face. StartAnim picks the face (a forced
 * number, else a value typed in mNumber, else random), fills four rotations that end on that
 * face's entry of hitVectors, and resets two timers. Update then plays the same 0.33-second tumble
 * on the die itself and on blurrer, with the second starting 0.03 seconds later.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class DiceRollScript : MonoBehaviour
{

    public GameObject blurrer;

    private Quaternion[] transition = new Quaternion[4];

    /// <summary>
    /// StartAnim's last rotation is entry rand and it returns rand+1, so entry k is the resting
    /// pose reported as face k+1.
    /// </summary>
    private Vector3[] hitVectors = new Vector3[] { new Vector3(-90, 0, 0), new Vector3(180, 0, 0), new Vector3(0, -90, 0), new Vector3(0, 90, 0), new Vector3(0, 0, 0), new Vector3(90, 0, 0) };

    public InputField mNumber;

    /// <summary>
    /// Index 0 is this die and index 1 the blurrer; timeCounts holds the seconds since each one
    /// started.
    /// </summary>
    bool[] animating = new bool[2];
    float[] timeCounts = new float[2];

    // Use this for initialization
    void Start()
    {
        DOTween.Init();
    }

    // Update is called once per frame
    void Update()
    {
        float timeForOneAnim = 0.33f;

        for (int i = 0; i < 2; i++)
        {
            GameObject DiceGameObject = null;
            if (i == 0)
            {
                DiceGameObject = this.gameObject;
            }
            else
            {
                DiceGameObject = blurrer;
            }

            float timesCount = timeCounts[i];
            timeCounts[i] += Time.deltaTime;
            if (animating[i])
            {
                int numberOfTrans = transition.Length;

                // Four rotations give three segments of 0.11 seconds each.
                float timeForOneTrans = timeForOneAnim / (numberOfTrans - 1);

                int currentTrant = (int)(timesCount / timeForOneTrans);

                if (currentTrant < 0)
                {
                    continue;
                }

                // Keeps the blurrer from reading past the last rotation; the snap below sets its
                // final pose.
                if (i == 1 && currentTrant >= (numberOfTrans - 1))
                {
                    continue;
                }
                // Example: at 0.15 seconds the segment is 1 and the blend is (0.15 - 0.11) / 0.11,
                // about 0.36, from transition[1] toward transition[2].
                DiceGameObject.transform.rotation = Quaternion.Slerp(transition[currentTrant], transition[currentTrant + 1], (timesCount - (timeForOneTrans * currentTrant)) / timeForOneTrans);
                // Scale rises from 1 to 1.6 over the first half of the tumble and falls back to 1
                // over the second half.
                if (((timesCount * 1f) / timeForOneAnim) < 0.5f)
                {
                    DiceGameObject.transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1), new Vector3(1.6f, 1.6f, 1.6f), ((timesCount * 1f) / timeForOneAnim) * 2);
                }
                else
                {
                    DiceGameObject.transform.localScale = Vector3.Lerp(new Vector3(1.6f, 1.6f, 1.6f), new Vector3(1, 1, 1), (((timesCount * 1f) / timeForOneAnim) - 0.5f) * 2);
                }
            }

            // Once more than 0.33 seconds have passed, the object snaps to the final rotation and
            // normal scale, so the resting pose does not depend on frame timing.
            if (animating[i] && (timeCounts[i] * 1f / timeForOneAnim) > 1)
            {
                
                animating[i] = false;
                DiceGameObject.transform.rotation = transition[transition.Length - 1];
                DiceGameObject.transform.localScale = Vector3.one;

            }
        }

    }

    public int StartAnim(float delay, int num)
    {
        SoundManager.instance.PlayDiceRollClip();
        int rand = UnityEngine.Random.Range(0, 6);

        try
        {
            if (mNumber != null && mNumber.text != null)
            {
                // Input text is a face 1 to 6; unparsable text, or a number off the die, falls back
                // to random.
                rand = int.Parse(mNumber.text) - 1;
                if (rand < 0 || rand > 5)
                {
                    rand = UnityEngine.Random.Range(0, 6);
                }
            }
        }
        catch (Exception)
        {
            rand = UnityEngine.Random.Range(0, 6);
        }

        // A forced face from the caller wins over both the input field and the random pick; -1
        // means there is none.
        if (num != -1)
        {
            rand = num - 1;
        }

        // The three in-between poses are the entries one, three and five places on from the
        // target, wrapping at 6; for rand 2 they are entries 3, 5 and 1.
        int one = (rand + 1) % 6;
        int two = (rand + 3) % 6;
        int three = (rand + 5) % 6;

        transition[0] = Quaternion.Euler(hitVectors[one]);
        transition[1] = Quaternion.Euler(hitVectors[two]);
        transition[2] = Quaternion.Euler(hitVectors[three]);
        transition[3] = Quaternion.Euler(hitVectors[rand]);
        animating[0] = true;
        animating[1] = true;
        timeCounts[0] = 0;
        // The blurrer starts below zero so it trails the die.
        timeCounts[1] = -0.03f;

        return rand + 1;
    }

}
