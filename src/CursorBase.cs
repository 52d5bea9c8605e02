/*
 * Plays a cursor's frame sequences: a short idle run on enable, and press or release frames once
 * the sequence player is idle.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ObjectSequencePlayer))]
public class CursorBase : MonoBehaviour
{
	public int downStartFrame = 1;
	public int downEndFrame = 3;
	public int upStartFrame = 4;
	public int upEndFrame = 6;

	ObjectSequencePlayer m_cursorSeqObj;


	void Awake()
	{
		m_cursorSeqObj = GetComponent<ObjectSequencePlayer>();
	}


	void OnEnable()
	{
		m_cursorSeqObj = GetComponent<ObjectSequencePlayer>();
		StartCoroutine(m_cursorSeqObj.Play(0, 1));
	}


	public virtual IEnumerator PlayCursorDown()
	{
		m_cursorSeqObj = GetComponent<ObjectSequencePlayer>();
		
		// Waits for the running sequence to finish, so press and release animations never overlap.
		while(m_cursorSeqObj.isPlaying)
		{
			yield return null;
		}

		// The object may have been deactivated while waiting, and Unity does not start coroutines
		// on an inactive object.
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(m_cursorSeqObj.Play(downStartFrame, downEndFrame));
		}
	}
	
	
	public virtual IEnumerator PlayCursorUp()
	{
		m_cursorSeqObj = GetComponent<ObjectSequencePlayer>();

		while(m_cursorSeqObj.isPlaying)
		{
			yield return null;
		}
		
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(m_cursorSeqObj.Play(upStartFrame, upEndFrame));
		}
	}
}
