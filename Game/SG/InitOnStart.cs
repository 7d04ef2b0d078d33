/*
 * Copies the inspector totalCount into the sibling LoopScrollRect and refills its cells once at
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SG
{
	[RequireComponent(typeof(LoopScrollRect))]
	[DisallowMultipleComponent]
	public class InitOnStart : MonoBehaviour
	{
		public int totalCount = -1;

		void Start ()
		{
			var ls = GetComponent<LoopScrollRect> ();
			ls.totalCount = totalCount;
			ls.RefillCells ();
		}
	}
}
