/*
 * Steps a legacy Animation clip named Intro frame by frame on a timer, sampling each frame's time
 * by hand instead of letting it play. Play runs from a start frame up to an end frame and can
 * repeat with a pause between passes. Disabling the object stops it and rewinds.
 */
using UnityEngine;
using System.Collections;


public class IntroSequencer : MonoBehaviour {
	
	public int startingFrame;
	public int endingFrame = 1;
	public float frameRate = 24;
	public bool playOnStart = true;
	public bool isPlaying;
	/// <summary>
	/// Recomputed from frameRate at each Play; 1/24 is about 0.04166 s.
	/// </summary>
	float m_frameDelay = 0.04166f;

	public bool loop;
	public float timeBetweenLoop;
	
	Animation m_anim;
	int m_currentFrame;
	


	public int currentFrame
	{
		get
		{
			return m_currentFrame;
		}
	}



	void Awake ()
	{
		m_anim = gameObject.GetComponent<Animation>();
		if(playOnStart)
		{
			StartCoroutine(Play(startingFrame, endingFrame));
		}
	}
	
	
	void OnDisable()
	{
		Reset();
	}
	
	public void Reset()
	{
		Reset(false);
	}
	
	public void Reset(bool disapear)
	{
		// Stopping every coroutine also ends any pending loop pass.
		StopAllCoroutines();
		m_currentFrame = 0;
		isPlaying = false;
	}
	
	
	public IEnumerator Play()
	{
		yield return StartCoroutine(Play(startingFrame, endingFrame));
	}
	
	public IEnumerator Play(int pStartingFrame)
	{
		yield return StartCoroutine(Play(pStartingFrame, endingFrame));
	}
	
	public IEnumerator Play(int pStartingFrame, int pEndingFrame)
	{
		isPlaying = true;
		m_frameDelay = 1 / frameRate;
		
		m_currentFrame = pStartingFrame;
		
		// The end frame is exclusive: frames 0 to 1 sample only frame 0.
		while(m_currentFrame < pEndingFrame)
		{
			m_anim["Intro"].enabled = true;
			m_anim["Intro"].weight = 1;
			// Frame 12 at 24 fps gives a time of 0.5 s.
			m_anim["Intro"].time = m_currentFrame * m_frameDelay;
			m_anim.Sample();
			// The state is sampled and then disabled, so the frame stays posed and the clip does
			// not advance itself.
			m_anim["Intro"].enabled = false;
			m_currentFrame ++;
			yield return new WaitForSeconds(m_frameDelay);
		}
		
		if(loop)
		{
			if(timeBetweenLoop > 0)
			{
				yield return new WaitForSeconds(timeBetweenLoop);
			}
			
			StartCoroutine(Play(pStartingFrame, pEndingFrame));
			// The new pass has set isPlaying, so this one ends without clearing it.
			yield break;
		}
		
		isPlaying = false;
	}
}
