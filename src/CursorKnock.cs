/*
 * Knock cursor with no release animation: its press frames stay shown after the button is let go.
 */
using System.Collections;
using UnityEngine;

public class CursorKnock : CursorBase
{
	public override IEnumerator PlayCursorUp ()
	{
		yield break;
	}
}
