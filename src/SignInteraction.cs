/*
 * Runs the sign reading. It claims the engagement, moves the camera and waits until the player is
 * within triggerDistance. It then plays the looking-at-paper animation, hands over to the hand
 * interaction and disengages when that ends. Disengage refuses while engagementLocked is set;
 * otherwise it resets the camera before the base releases the engagement.
 */
using UnityEngine;
using System.Collections;

public class SignInteraction : InteractionBase
{
    public InteractionBase handInteraction;
    public float triggerDistance = 2.5f;
    public bool waitForTriggerDistance = true;

    CursorSwitchObj m_cursorSwitcher;

    void Awake()
    {
        m_cursorSwitcher = GetComponent<CursorSwitchObj>();
    }

    void OnMouseDown()
    {
        if (playingInteraction)
            return;

        StartCoroutine(PlayInteraction());
    }

    public override IEnumerator PlayInteraction()
    {
        // Not awaited; the base runs to its end at once, and the sequence below ends if it refused
        // the engagement.
        StartCoroutine(base.PlayInteraction());
        if (!playingInteraction)
            yield break;

        Debug.Log("SignInteraction - Moving camera");
        float dist = Vector3.Distance(transform.position, Singleton<DonePlayerMovement>.Instance.transform.position);

        // The move time is half the estimated walk time: 10 units at an avgVelocity of 4 gives
        // 1.25.
        Singleton<CameraController>.Instance.MoveToFrame(232, 0.5f * Mathf.Abs(dist) / Singleton<DonePlayerMovement>.Instance.avgVelocity);

        // This loop only polls the distance and sets no destination.
        while (waitForTriggerDistance && dist > triggerDistance)
        {
            dist = Mathf.Abs(Vector3.Distance(transform.position, Singleton<DonePlayerMovement>.Instance.transform.position));
            yield return null;
        }

        Debug.Log("SignInteraction - Player in position");
        engagementLocked = true;

        m_cursorSwitcher.enabled = false;

        Singleton<DonePlayerMovement>.Instance.anim.SetBool("LookingAtPaper", true);
        yield return new WaitForSeconds(2.2f);

        // Waits until the hand clears playingInteraction, either through the unflipping click or
        // through its own Disengage.
        StartCoroutine(handInteraction.PlayInteraction());
        while (handInteraction.playingInteraction)
            yield return null;

        Debug.Log("SignInteraction - Hand done");
        Singleton<DonePlayerMovement>.Instance.anim.SetBool("LookingAtPaper", false);
        // Unlocked first so that the Disengage call below is not refused.
        engagementLocked = false;
        Disengage();
    }

    public override bool Disengage()
    {
        if (engagementLocked)
        {
            Debug.Log("Cannot disengage");
            return false;
        }

        m_cursorSwitcher.enabled = true;
        Singleton<CameraController>.Instance.Reset();

        return base.Disengage();
    }
}
