using UnityEngine;
using System.Collections;

/// <summary>
/// Plays a frame sequence made of this transform's children, one shown at a time (frame N is
/// child N), from startingFrame up to but excluding endingFrame.
/// </summary>
public class ObjectSequencePlayer : MonoBehaviour {
	
	public int startingFrame;
	public int endingFrame = 1;
	public float frameRate = 24;
	public bool isPlaying;

	public bool loop;
	public float timeBetweenLoop;

	// While set, the shown frame's material gets alphaVal as its "_Alpha".
	public bool useAlpha;
	public float alphaVal = 1f;
	
	Transform m_shownFrame;
	int m_currentFrame;
	


	/// <summary>
	/// The frame on show while playing.
	/// </summary>
	public int currentFrame
	{
		get
		{
			return m_currentFrame;
		}
	}


	void Update ()
	{
		if(useAlpha && m_shownFrame != null)
		{
			m_shownFrame.GetComponent<MeshRenderer>().material.SetFloat("_Alpha", alphaVal);
		}
	}
	
	
	public void Reset()
	{
		Reset(false);
	}
	
	/// <summary>
	/// Stops and rewinds; with disapear set every frame is hidden as well.
	/// </summary>
	public void Reset(bool disapear)
	{
		StopAllCoroutines();
		m_currentFrame = 0;
		isPlaying = false;

		if(disapear)
		{
			ShowFrame(-1);
		}
	}
	
	
	public IEnumerator Play()
	{
		yield return StartCoroutine(Play(startingFrame, endingFrame));
	}
	
	public IEnumerator Play(int pStartingFrame, int pEndingFrame)
	{
		isPlaying = true;
		float frameDelay = 1 / frameRate;
		
		m_currentFrame = pStartingFrame;
		
		while(m_currentFrame < pEndingFrame)
		{
			ShowFrame(m_currentFrame);
			yield return new WaitForSeconds(frameDelay);
			m_currentFrame ++;
		}
		
		if(loop)
		{
			if(timeBetweenLoop > 0)
			{
				yield return new WaitForSeconds(timeBetweenLoop);
			}
			
			StartCoroutine(Play(pStartingFrame, pEndingFrame));
		}
		
		isPlaying = false;
	}


	/// <summary>
	/// Shows child frame and hides the others; -1 hides them all.
	/// </summary>
	void ShowFrame(int frame)
	{
		m_shownFrame = null;

		for(int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			child.gameObject.SetActive(i == frame);

			if(i == frame)
			{
				m_shownFrame = child;
			}
		}
	}
}
