/*
 * One button of the code puzzle. The first click plays an opening and then a looping wave. A click
 * at the right moment of the loop whispers and plays a closing, after which the button is marked
 * passwordComplete and can no longer be clicked. Only one button at a time may run its loop,
 * tracked through parentInteraction.currentButton. Show and Hide ease the scale, and Hide can
 * destroy the object at the end.
 */
using UnityEngine;
using System.Collections;

public class WaveCodeButton : MonoBehaviour
{
    public ObjectSequencePlayer seqPlayer;
    public float objScale = 1f;
    public float animSpeed = 1f;
    public float panVal;
    public AudioClip whisperClip;
    [HideInInspector]
    public bool passwordComplete;
    [HideInInspector]
    public bool isShowing;
    [HideInInspector]
    public CodeInteraction parentInteraction;

    Transform m_t;
    float m_transitionValue = 1f;
    float m_transitionTime = 0.25f;
    float m_transitionVel;
    bool m_isTransitioning;
    bool m_isPlayingLoop;
    bool m_destroyOnComplete;

    void Awake()
    {
        m_t = transform;
        m_t.localScale = Vector3.one * 0.001f;
    }

    void OnMouseDown()
    {
        // While another button holds currentButton, only the looping button accepts clicks. Clicks
        // during the opening are dropped because m_isPlayingLoop is set only after the opening
        // finishes.
        if (parentInteraction.currentButton != null && !m_isPlayingLoop)
            return;

        if (seqPlayer.isPlaying && !m_isPlayingLoop)
            return;

        if (passwordComplete)
            return;

        if (!m_isPlayingLoop)
        {
            StartCoroutine(StartWaveLoop());
            return;
        }

        if (m_isPlayingLoop)
        {
            Debug.Log(seqPlayer.currentFrame);

            // The hit window is frames 32 to 37 of the 11 to 39 loop, or frame 11, where each pass
            // begins.
            if ((seqPlayer.currentFrame >= 32 && seqPlayer.currentFrame <= 37) ||
                seqPlayer.currentFrame == 11)
            {
                AudioSource audioSrc = GetComponent<AudioSource>();
                audioSrc.clip = whisperClip;
                audioSrc.panStereo = panVal;
                audioSrc.Play();

                StartCoroutine(EndWaveLoop());
            }
        }
    }

    IEnumerator StartWaveLoop()
    {
        parentInteraction.currentButton = this;

        seqPlayer.Reset();
        seqPlayer.startingFrame = 1;
        seqPlayer.endingFrame = 11;

        StartCoroutine(seqPlayer.Play());
        while (seqPlayer.isPlaying)
            yield return null;

        seqPlayer.Reset();
        // Loop speed scales the 24 fps base and is rounded: an animSpeed of 1.1 gives 26 fps, and
        // 1.3 gives 31.
        seqPlayer.frameRate = Mathf.RoundToInt(24f * animSpeed);
        seqPlayer.startingFrame = 11;
        seqPlayer.endingFrame = 39;
        seqPlayer.loop = true;

        StartCoroutine(seqPlayer.Play());

        BoxCollider col = GetComponent<BoxCollider>();
        // The click area is enlarged for the looping phase.
        col.size = new Vector3(8.64f, 4.52f, 1f);
        m_isPlayingLoop = true;
    }

    IEnumerator EndWaveLoop()
    {
        seqPlayer.Reset();

        seqPlayer.loop = false;
        seqPlayer.frameRate = 24f;
        seqPlayer.startingFrame = 40;
        seqPlayer.endingFrame = 46;

        StartCoroutine(seqPlayer.Play());
        while (seqPlayer.isPlaying)
            yield return null;

        // Marking the button complete and disabling its collider after the closing frames 40 to 46
        // stops it from being clicked again. Releasing currentButton lets another button start.
        m_isPlayingLoop = false;
        passwordComplete = true;

        GetComponent<BoxCollider>().enabled = false;
        parentInteraction.currentButton = null;
    }

    void Update()
    {
        if (m_isTransitioning && m_t)
        {
            // Every axis shrinks or grows together toward the target. The transition ends within
            // 0.01 of the target, so Hide's 0.01 target stops below 0.02 and then destroys the
            // object if asked.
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

    public void Reset()
    {
        // Returns the button to its hidden idle state: it shows frames 0 to 1, sits at near-zero
        // scale and holds no claim on currentButton.
        parentInteraction.currentButton = null;
        m_isPlayingLoop = false;
        seqPlayer.Reset();
        seqPlayer.loop = false;
        seqPlayer.startingFrame = 0;
        seqPlayer.endingFrame = 1;
        m_destroyOnComplete = false;
        m_t.localScale = Vector3.one * 0.001f;
        StartCoroutine(seqPlayer.Play());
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
}
