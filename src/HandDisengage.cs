/*
 * Lets a click on a box collider end the hand interaction. The collider is enabled only while that
 * interaction is playing, and this is synced on every physics step.
 */
using UnityEngine;

public class HandDisengage : MonoBehaviour
{
    public HandInteraction handInteraction;

    BoxCollider m_collider;

	void Start ()
    {
        m_collider = GetComponent<BoxCollider>();
	}
	
	void FixedUpdate ()
    {
        m_collider.enabled = handInteraction.playingInteraction;
	}

    void OnMouseDown()
    {
        if (!handInteraction.playingInteraction)
            return;

        Debug.Log("Hand Disengage");
        handInteraction.Disengage();
    }
}
