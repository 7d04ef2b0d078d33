/*
 * Animates a Text counting from an initial to a target value. Init computes the step size, and
 * StartRolling, run as a coroutine, adds one step every 0.15 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RollingNumber {

	public int mTurns = 13;
	public Text mNumberText;
	long mDesiredNumber;
	long mInitialNumber;
	long adder;

	public void Init(long initialNumber, long desiredNumber, Text text) {
		mInitialNumber = initialNumber;
		mDesiredNumber = desiredNumber;
		mNumberText = text;
		// Splits the gap over mTurns, with a minimum step of 1. From 0 to 100 the step is 100/13 =
		// 7, so 14 steps reach 98 and a fifteenth is capped at 100.
		adder = System.Math.Max(1L, (mDesiredNumber - mInitialNumber) / mTurns);
	}

	public IEnumerator StartRolling() {
		while(mInitialNumber != mDesiredNumber) {
			if (mInitialNumber < mDesiredNumber) {
				mInitialNumber = System.Math.Min(mInitialNumber + adder, mDesiredNumber);
			}else if(mInitialNumber >= mDesiredNumber) {
				mInitialNumber = mDesiredNumber;
			}
			mNumberText.text = mInitialNumber.ToString();
			yield return new WaitForSeconds(0.15f);
		}
		yield return null;
	}

}
