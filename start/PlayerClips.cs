// The start's part for the player's animation clips, which the stand-in engine cannot play: the walk's
// root motion and footsteps, and the other clips' events, as the clips would fire them.
using UnityEngine;

public class PlayerClips : MonoBehaviour
{
    const float strideLength = 0.8f;

    Animator m_anim;
    FootstepPlayer m_footsteps;
    DonePlayerMovement m_movement;
    float m_stride;
    bool m_lookingAtPaper;

    void Start()
    {
        m_anim = GetComponent<Animator>();
        m_footsteps = GetComponent<FootstepPlayer>();
        m_movement = GetComponent<DonePlayerMovement>();
    }

    void Update()
    {
        // The walk: Speed 5.5 moves the player forward at avgVelocity, with a step sound a stride.
        float speed = m_anim.GetFloat(Animator.StringToHash("Speed"));
        if (speed > 0f)
        {
            float distance = speed / 5.5f * m_movement.avgVelocity * Time.deltaTime;
            transform.position = transform.position + transform.forward * distance;
            m_stride += distance;
            if (m_stride >= strideLength)
            {
                m_stride -= strideLength;
                m_footsteps.PlayStepSound();
            }
        }

        // The triggers are taken as the controller's transitions would take them.
        if (m_anim.GetBool("WalkUpStairs"))
        {
            m_anim.ResetTrigger("WalkUpStairs");
            m_footsteps.PlayKnockSound();
            m_footsteps.PlayKnockSound();
        }
        if (m_anim.GetBool("WalkDownStairs"))
        {
            m_anim.ResetTrigger("WalkDownStairs");
            m_footsteps.PlayClothRustle();
        }

        bool looking = m_anim.GetBool("LookingAtPaper");
        if (looking != m_lookingAtPaper)
        {
            m_lookingAtPaper = looking;
            if (looking)
                m_footsteps.PlayPaperLook();
            else
                m_footsteps.PlayPaperPocket();
        }
    }
}
