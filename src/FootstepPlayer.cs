/*
 * Plays footstep, knock, paper and cloth sounds through one AudioSource, each at its own volume.
 * Steps walk through shuffled left and right clip lists, and knocks alternate between two clips.
 */
using System.Collections.Generic;
using UnityEngine;

public class FootstepPlayer : MonoBehaviour
{
	public List<AudioClip> lftStepClips;
	public List<AudioClip> rgtStepClips;
	public AudioClip knockClipA;
	public AudioClip knockClipB;
	public AudioClip paperLookClip;
	public AudioClip paperPocketClip;
	public AudioClip clothRustleClip;

	int m_stepNumber;
	AudioSource m_audioSrc;
	int m_knockNumber;


	void Start()
	{
		m_audioSrc = GetComponent<AudioSource>();
		Shuffler.Shuffle(lftStepClips);
		Shuffler.Shuffle(rgtStepClips);
	}


	public void PlayStepSound()
	{
		// Even steps take the left list and odd steps the right, both at the same index.
		AudioClip clip = m_stepNumber % 2 == 0 ? lftStepClips[m_stepNumber] : rgtStepClips[m_stepNumber];
		m_audioSrc.volume = 0.03f;
		m_audioSrc.clip = clip;
		m_audioSrc.Play();
		
		m_stepNumber ++;
		// Once the index reaches the left list's size, it wraps to 0 and both lists are
		// reshuffled, so the order changes each round.
		if(m_stepNumber >= lftStepClips.Count)
		{
			m_stepNumber = 0;
			Shuffler.Shuffle(lftStepClips);
			Shuffler.Shuffle(rgtStepClips);
		}

		// A step resets the knock count, so the next knock after walking uses clip A.
		m_knockNumber = 0;
	}


	public void PlayKnockSound()
	{
		// The first knock after a step uses A, and every later knock uses B.
		AudioClip clip = m_knockNumber == 0 ? knockClipA : knockClipB;
		m_audioSrc.volume = 0.35f;
		m_audioSrc.clip = clip;
		m_audioSrc.Play();

		m_knockNumber ++;
	}
	
	
	public void PlayPaperLook()
	{
		m_audioSrc.volume = 0.35f;
		m_audioSrc.clip = paperLookClip;
		m_audioSrc.Play();
	}
	
	
	public void PlayPaperPocket()
	{
		m_audioSrc.volume = 0.35f;
		m_audioSrc.clip = paperPocketClip;
		m_audioSrc.Play();
	}
	
	
	public void PlayClothRustle()
	{
		m_audioSrc.volume = 0.15f;
		m_audioSrc.clip = clothRustleClip;
		m_audioSrc.Play();
	}
}
