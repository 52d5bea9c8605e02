/*
 * Plays a flame animation that loops after its opening pass, and once Stop is called it fades the
 * flame out and destroys the object. PlayFlame runs the sequence as configured, then loops frames
 * 5 to 30. Stop switches the player to alpha mode, and FixedUpdate eases alphaVal toward zero with
 * a 0.2 smoothing time, destroying the object at 0.05 or below.
 */
using UnityEngine;

[RequireComponent(typeof(ObjectSequencePlayer))]
public class FlameController : MonoBehaviour
{
    public Material objMaterial;
    ObjectSequencePlayer m_seqPlayer;
    bool m_isFadingOut;
    float m_alphaVal = 1f;
    float m_alphaVel;

    void Start()
    {
        m_seqPlayer = GetComponent<ObjectSequencePlayer>();
    }

    public System.Collections.IEnumerator PlayFlame()
    {
        // Fetched again here so that PlayFlame works even if it runs before Start.
        m_seqPlayer = GetComponent<ObjectSequencePlayer>();
        objMaterial.SetFloat("_Alpha", 1f);

        if (m_seqPlayer.isPlaying)
            yield break;

        StartCoroutine(m_seqPlayer.Play());

        while (m_seqPlayer.isPlaying)
            yield return null;

        m_seqPlayer.Reset();
        m_seqPlayer.startingFrame = 5;
        m_seqPlayer.endingFrame = 30;
        m_seqPlayer.loop = true;

        StartCoroutine(m_seqPlayer.Play());
    }

    public void Stop()
    {
        m_isFadingOut = true;

        m_seqPlayer.useAlpha = true;

        StopAllCoroutines();
    }

    void FixedUpdate()
    {
        if (m_isFadingOut)
        {
            m_alphaVal = Mathf.SmoothDamp(m_alphaVal, 0f, ref m_alphaVel, 0.2f);
            m_seqPlayer.alphaVal = m_alphaVal;

            if (m_alphaVal <= 0.05f)
            {
                StopAllCoroutines();
                m_seqPlayer.StopAllCoroutines();

                Destroy(gameObject);
            }
        }
    }
}
