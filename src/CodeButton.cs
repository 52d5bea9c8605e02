/*
 * Drives a clickable object whose ObjectSequencePlayer steps through eleven-frame segments, one
 * per click, and which grows to objScale or shrinks away over time. OnMouseDown advances
 * m_codeIndex and picks the segment. Update eases the uniform scale toward the target that Show or
 * Hide sets. Reset rewinds the player to frame 0 at near-zero scale.
 */
using UnityEngine;

[RequireComponent(typeof(ObjectSequencePlayer))]
public class CodeButton : MonoBehaviour
{
    public float objScale = 1f;
    Transform m_t;
    ObjectSequencePlayer m_seqPlayer;
    float m_transitionValue = 1f;
    float m_transitionTime = 0.25f;
    int m_codeIndex;
    float m_transitionVel;
    bool m_isTransitioning;
    bool m_destroyOnComplete;
    CodeInteraction m_parentInteraction;

    /// <summary>
    /// Index 7 reads as 1, because the click from 7 plays frames 11 to 21, starting where the
    /// segment out of index 1 starts, and wraps the index to 2.
    /// </summary>
    public int codeValue { get { return (m_codeIndex == 7) ? 1 : m_codeIndex; } }

    void Awake()
    {
        m_t = transform;
        m_t.localScale = Vector3.one * 0.001f;

        m_seqPlayer = GetComponent<ObjectSequencePlayer>();
    }

    void OnMouseDown()
    {
        if (m_seqPlayer.isPlaying)
            return;

        // Clicks are ignored while a segment plays. For example, from index 3 it plays frames 33
        // to 44 and the index becomes 4. From index 7 it plays frames 11 to 21, reaches 8 and
        // wraps to 2, so after the first pass the index cycles from 2 through 7.
        m_seqPlayer.startingFrame = ((m_codeIndex == 7) ? 11 : (m_codeIndex * 11));
        m_codeIndex++;
        m_seqPlayer.endingFrame = (m_codeIndex == 8) ? 21 : (m_codeIndex * 11);

        if (m_codeIndex == 8)
        {
            m_codeIndex = 2;
        }

        StartCoroutine(m_seqPlayer.Play());
    }

    void Update()
    {
        if (m_isTransitioning && m_t)
        {
            m_t.localScale = Vector3.one * Mathf.SmoothDamp(m_t.localScale.x, m_transitionValue, ref m_transitionVel, m_transitionTime);

            if (Mathf.Abs(m_t.localScale.x - m_transitionValue) < 0.01f)
            {
                m_isTransitioning = false;

                if (m_destroyOnComplete)
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    public void Show()
    {
        m_transitionValue = objScale;
        m_isTransitioning = true;
        m_transitionTime = 0.25f;
    }

    public void Hide(bool destroyOnComplete)
    {
        m_destroyOnComplete = destroyOnComplete;
        m_transitionValue = 0.01f;
        m_transitionTime = 0.07f;
        m_isTransitioning = true;
    }

    public void Reset()
    {
        m_seqPlayer.Reset();

        m_codeIndex = 0;
        m_destroyOnComplete = false;

        m_seqPlayer.startingFrame = 0;
        m_seqPlayer.endingFrame = 1;

        m_t.localScale = Vector3.one * 0.001f;

        StartCoroutine(m_seqPlayer.Play());
    }
}
