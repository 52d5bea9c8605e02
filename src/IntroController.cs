/*
 * Plays the opening sequence. The screen starts covered and the camera is pulled back to z = -6.
 * After 1.5 seconds the cover fades, the camera dollies to z = 0, the intro text plays and the
 * player walks to a fixed point. Click-to-move stays off from Start until the text has finished
 * and the player has arrived. PlayIntro sets the flags on a timeline, and FixedUpdate does the
 * easing.
 */
using UnityEngine;

public class IntroController : MonoBehaviour
{
    public ObjectSequencePlayer introTextObj;
    public GameObject fadeInObj;
    public bool isPlaying;
    public float fadeInTime = 1f;

    Transform m_camT;
    Material m_fadeInMat;
    float m_fadeInValue = 1f;
    float m_fadeInVel;
    float m_cameraZValue = -6f;
    float m_cameraZVel;
    bool m_isFadingIn;
    bool m_isDollyingOut;

    void Start()
    {
        Singleton<DonePlayerMovement>.Instance.moveOnClick = false;
        m_camT = Camera.main.transform;
        m_fadeInMat = fadeInObj.GetComponent<MeshRenderer>().material;
        m_fadeInMat.SetFloat("_Alpha", m_fadeInValue);
        m_camT.localPosition = new Vector3(0f, 0f, m_cameraZValue);
        StartCoroutine(PlayIntro());

        Debug.Log(Vector3.Distance(Singleton<DonePlayerMovement>.Instance.transform.position, Vector3.zero));
    }

    void FixedUpdate()
    {
        if (isPlaying)
        {
            if (m_isFadingIn && fadeInObj.activeInHierarchy)
            {
                // The fade and the dolly both use fadeInTime as SmoothDamp's smoothing time. The
                // cover is deactivated once its alpha reaches 0.01.
                m_fadeInValue = Mathf.SmoothDamp(m_fadeInValue, 0f, ref m_fadeInVel, fadeInTime);
                m_fadeInMat.SetFloat("_Alpha", m_fadeInValue);

                if (m_fadeInValue <= 0.01f)
                {
                    fadeInObj.SetActive(false);
                    m_isFadingIn = false;
                }
            }

            if (m_isDollyingOut)
            {
                m_cameraZValue = Mathf.SmoothDamp(m_cameraZValue, 0f, ref m_cameraZVel, fadeInTime);
                m_camT.localPosition = new Vector3(0f, 0f, m_cameraZValue);

                if (Mathf.Abs(m_cameraZValue) <= 0.01f)
                {
                    m_isDollyingOut = false;
                }
            }
        }
    }

    System.Collections.IEnumerator PlayIntro()
    {
        isPlaying = true;

        introTextObj.Reset(true);
        // Timeline from Start: the fade and dolly begin at 1.5 s, the text at 5 s and the player
        // move at 7.3 s.
        yield return new WaitForSeconds(1.5f);

        m_isFadingIn = true;
        m_isDollyingOut = true;

        yield return new WaitForSeconds(3.5f);

        StartCoroutine(introTextObj.Play());

        yield return new WaitForSeconds(2.3f);

        // This is about where he continues to move
        Singleton<DonePlayerMovement>.Instance.SetDestinationPos(new Vector3(-199.5f, 0f, -5.5f));

        while (introTextObj.isPlaying)
            yield return null;

        while (!Singleton<DonePlayerMovement>.Instance.reachedDestination)
            yield return null;

        Singleton<DonePlayerMovement>.Instance.moveOnClick = true;
        isPlaying = false;
    }
}
