/*
 * Spawns a row of four WaveCodeButton children and gives each its whisper clip, pan and loop
 * speed. It reports the code solved once every button has completed. PlayInteraction builds the
 * whole row in one frame, a caller polls CheckCode, and Disengage hides and destroys the buttons
 * and empties the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CodeInteraction : InteractionBase
{
    const int NUM_BUTTONS = 4;

    public GameObject codeButtonObj;
    public AudioClip[] whisperAudio;
    public float[] panLevels;
    public float buttonSpacing = 2f;
    [HideInInspector]
    public WaveCodeButton currentButton;

    List<WaveCodeButton> m_codeButtons;

    Transform m_t;

    void Awake()
    {
        m_t = transform;
        m_codeButtons = new List<WaveCodeButton>();
    }

    public override IEnumerator PlayInteraction()
    {
        playingInteraction = true;

        // Centres the row on this transform. With a spacing of 2 the width is 6, so the buttons
        // sit at x = -3, -1, 1 and 3.
        float totalWidth = buttonSpacing * (NUM_BUTTONS - 1);
        float startingX = totalWidth / -2f;

        for (int i = 0; i < NUM_BUTTONS; i++)
        {
            GameObject button = Instantiate(codeButtonObj);
            button.transform.parent = m_t;
            button.transform.localPosition = new Vector3(startingX + i * buttonSpacing, 0f, 0f);
            button.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            m_codeButtons.Add(button.GetComponent<WaveCodeButton>());
            // whisperAudio and panLevels need at least four entries. Loop speed rises by 0.1 per
            // button: 1.0, 1.1, 1.2 and 1.3.
            m_codeButtons[i].whisperClip = whisperAudio[i];
            m_codeButtons[i].panVal = panLevels[i];
            m_codeButtons[i].animSpeed = 1f + (i/(float)NUM_BUTTONS) * 0.4f;
            m_codeButtons[i].parentInteraction = this;
            m_codeButtons[i].Show();
        }

        yield break;
    }

    public override bool Disengage()
    {
        foreach (WaveCodeButton w in m_codeButtons)
        {
            w.Hide(true);
        }

        m_codeButtons.Clear();

        playingInteraction = false;
        StopAllCoroutines();

        return true;
    }

    public bool CheckCode()
    {
        // An empty list counts as unsolved, so once Disengage clears the list the check stays
        // false.
        if (m_codeButtons.Count <= 0)
            return false;

        for (int i = 0; i < m_codeButtons.Count; i++)
        {
            if (!m_codeButtons[i].passwordComplete)
                return false;
        }

        return true;
    }
}
