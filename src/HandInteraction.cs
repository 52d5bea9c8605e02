/*
 * Shows the hand with a paper, flips the paper on the first click and ends on the next click.
 * PlayInteraction sets playingInteraction without calling the base, so it does not claim
 * DonePlayerMovement's engagement. SignInteraction waits on this flag.
 */
using UnityEngine;
using System.Collections;

public class HandInteraction : InteractionBase
{
    public Animator handAnim;

    bool m_flippedCanInteract;
    bool m_disengaged;

    public override IEnumerator PlayInteraction()
    {
        GetComponent<CursorSwitchObj>().cursorType = CursorController.CursorType.Eye;

        m_disengaged = false;

        m_flippedCanInteract = false;
        playingInteraction = true;

        handAnim.SetTrigger("WhipItOut");
        yield break;
    }

    IEnumerator OnMouseDown()
    {
        // Clicks are ignored during an animator transition on layer 0, and for one second after
        // flipping, until m_flippedCanInteract is set.
        if ((handAnim.GetBool("Flipped") && !m_flippedCanInteract) ||
            (handAnim.IsInTransition(0)))
        {
            yield break;
        }

        if (m_flippedCanInteract)
        {
            handAnim.SetBool("Flipped", false);
            playingInteraction = false;
            yield break;
        }

        Debug.Log("HandInteraction - Flipping paper");

        handAnim.SetBool("Flipped", true);
        GetComponent<CursorSwitchObj>().cursorType = CursorController.CursorType.Arrow;

        yield return new WaitForSeconds(1f);
        m_flippedCanInteract = true;
    }

    public override bool Disengage()
    {
        // m_disengaged makes later calls return false until PlayInteraction clears it.
        if (handAnim.IsInTransition(0) || m_disengaged)
            return false;

        if (handAnim.GetBool("Flipped"))
        {
            handAnim.SetBool("Flipped", false);
        }
        else
        {
            handAnim.SetTrigger("PutItBack");
        }

        playingInteraction = false;
        m_disengaged = true;

        StopAllCoroutines();
        return true;
    }
}
