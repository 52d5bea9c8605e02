/*
 * Holds the engagement state that every interaction shares. PlayInteraction claims
 * DonePlayerMovement's single currentEngagement and sets playingInteraction. Disengage clears both
 * flags, releases the slot and stops this object's coroutines.
 */
using UnityEngine;
using System.Collections;

public class InteractionBase : MonoBehaviour
{
    [HideInInspector]
    public bool playingInteraction;
    [HideInInspector]
    public bool engagementLocked;
    /// <summary>
    /// Set on every PlayInteraction call, even a refused one. DoorInteraction's Disengage measures
    /// its 0.25 second guard from this value.
    /// </summary>
    protected float m_timeAtStart;

	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    public virtual IEnumerator PlayInteraction()
    {
        m_timeAtStart = Time.time;

        // Returns without claiming when another interaction is already engaged; the subclass
        // sequence then ends too.
        if (Singleton<DonePlayerMovement>.Instance.currentEngagement != null)
            yield break;

        playingInteraction = true;
        Singleton<DonePlayerMovement>.Instance.currentEngagement = this;
    }

    public virtual bool Disengage()
    {
        Debug.Log("Disengaging...");
        playingInteraction = false;
        engagementLocked = false;
        Singleton<DonePlayerMovement>.Instance.currentEngagement = null;

        StopAllCoroutines();
        return true;
    }
}
