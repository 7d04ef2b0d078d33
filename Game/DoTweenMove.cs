/*
 * Moves this object to the object tagged "GoldBox" over 0.2 seconds, then destroys it.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class DoTweenMove : MonoBehaviour
{
	public EchoEffect c;
	void Start ()
	{
		DOTween . Sequence () . Append (transform . DOMove (GameObject . FindGameObjectWithTag ("GoldBox") . transform . position, 0.2f, false) . OnComplete (
			() => {
				UnityEngine.Object . Destroy (gameObject);
			}));
	}
}
