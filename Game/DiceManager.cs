/*
 * Drives one dice roll for the UI: a roll disables the player's dice button, raises StartRollDice
 * with whether a human rolled, starts the face animation on the given mesh, and 0.7 seconds later
 * raises DiceRolled with the face the die lands on. StopDiceRoll cancels the pending wait so
 * DiceRolled is not raised for that roll.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DiceManager : MonoBehaviour
{
    public GameObject mPlayerDice;

    public LudoGame mLudoGame;

    public event System.Action<bool> StartRollDice;

    public event System.Action<int> DiceRolled;

    private Coroutine WaitAndSendDiceRolledCoroutine;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void EnableButton()
    {
        mPlayerDice.GetComponent<Button>().interactable = true;
    }

    public void DisableButton()
    {
        mPlayerDice.GetComponent<Button>().interactable = false;
    }

    public void RollDice(GameObject mDiceMesh)
    {
        RollDice(mDiceMesh, true);
    }

    public void RollDice(GameObject mDiceMesh, bool human)
    {
        RTLog.Log("roll dice.......... human : " + (human ? "true" : "false"));
        // The face comes from the current player's SpinNumber; DiceRollScript treats -1 as no
        // forced face.
        RollDice(mDiceMesh, mLudoGame.GameManager.CurrentPlayer.SpinNumber, human);
    }

    public void RollDice(GameObject mDiceMesh, int num, bool human)
    {
        DisableButton();
        if (StartRollDice != null)
        {
            StartRollDice(human);
        }
        int target = mDiceMesh.GetComponent<DiceRollScript>().StartAnim(0.05f, num);
        // Only the latest wait is kept in the field, which is what StopDiceRoll cancels.
        WaitAndSendDiceRolledCoroutine = StartCoroutine(WaitAndSendDiceRolled(target));
    }

    IEnumerator WaitAndSendDiceRolled(int target)
    {
        yield return new WaitForSeconds(0.7f);
        RTLog.Log("WaitAndSendDiceRolled");
        if (DiceRolled != null)
        {
            DiceRolled(target);
        }
        WaitAndSendDiceRolledCoroutine = null;
    }

    public void StopDiceRoll()
    {
        if (WaitAndSendDiceRolledCoroutine != null)
        {
            StopCoroutine(WaitAndSendDiceRolledCoroutine);
        }
    }

}
