/*
 * Runs the door scene as one long coroutine. It sends the player to a mark and turns him, fades
 * out the alley music, shows the key slot and a face animation, then starts the code buttons and
 * waits until CodeInteraction.CheckCode passes. On success it plays the unlock, door and ending
 * sequences, ramps the audio filters and quits the application. engagementLocked is raised for the
 * steps that must not be interrupted, and Disengage refuses while it is set. Once the key is
 * showing, Disengage backs out through DelayedDisengage instead of at once.
 */
using UnityEngine;
using System.Collections;

public class DoorInteraction : InteractionBase
{
    public Transform posTargetObject;
    public Transform posExitTargetObject;
    public Animator keyAnim;
    public ObjectSequencePlayer faceSequence;
    public CodeInteraction codeInteraction;
    public GameObject alleyColliderObj;
    public GameObject doorOpenBlockerObj;
    public GameObject endFullQuadObj;
    public ObjectSequencePlayer endingSequence;
    public AudioSource musicLoopSrc, doorSoundSrc, doorMusicSrc, carsSrc, peopleSrc;
    public AudioClip slideOpenClip, slideCloseClip, doorOpenClip;
    public AudioLowPassFilter alleyMusicLowpass, alleyPeopleLowpass;
    public AudioReverbFilter alleyMusicReverb;
    public AudioEchoFilter alleyMusicEcho;

    public float triggerDistance = 0.2f;
    public bool waitForTriggerDistance = true;

    CursorSwitchObj m_cursorSwitcher;
    /// <summary>
    /// Set while DelayedDisengage runs, so repeated Disengage calls return false until it finishes.
    /// </summary>
    bool m_delayedDisengage;

    void Awake()
    {
        m_cursorSwitcher = GetComponent<CursorSwitchObj>();
        doorOpenBlockerObj.SetActive(false);
    }

    void OnMouseDown()
    {
        // A second click while the sequence runs does not start a second sequence.
        if (playingInteraction)
            return;

        StartCoroutine(PlayInteraction());
    }

    public override IEnumerator PlayInteraction()
    {
        // The base call records the start time and claims the engagement; it exits early if
        // another interaction is already engaged, and then this sequence ends too.
        yield return StartCoroutine(base.PlayInteraction());
        if (!playingInteraction)
            yield break;

        Debug.Log("DoorInteraction - Moving player");
        // For the approach, the alley collider is turned off and the door is moved to the
        // IgnorePlayerCollision layer. Both Disengage paths restore the collider and the Default
        // layer.
        alleyColliderObj.SetActive(false);
        gameObject.layer = LayerMask.NameToLayer("IgnorePlayerCollision");

        float dist = Vector3.Distance(posTargetObject.position, Singleton<DonePlayerMovement>.Instance.transform.position);
        Singleton<DonePlayerMovement>.Instance.SetDestinationPos(posTargetObject.position);

        // With waitForTriggerDistance set, walks the player to the target; once he has stopped
        // inside DonePlayerMovement's 0.25 radius, moves him the rest of the way until he is
        // within 0.05 of it.
        while (waitForTriggerDistance && Mathf.Abs(dist) > 0.05f)
        {
            if (Singleton<DonePlayerMovement>.Instance.reachedDestination)
                Singleton<DonePlayerMovement>.Instance.transform.position = Vector3.MoveTowards(Singleton<DonePlayerMovement>.Instance.transform.position, posTargetObject.position, Time.deltaTime);
            dist = Vector3.Distance(posTargetObject.position, Singleton<DonePlayerMovement>.Instance.transform.position);
            yield return null;
        }
        Debug.Log("DoorInteraction - Player in position");

        // From here Disengage returns false until the code phase unlocks it.
        engagementLocked = true;
        m_cursorSwitcher.enabled = false;
        Singleton<CursorController>.Instance.SetCursorType(CursorController.CursorType.Arrow);

        Debug.Log("DoorInteraction - Rotating player");
        float deltaAngle = posTargetObject.rotation.eulerAngles.y - Singleton<DonePlayerMovement>.Instance.transform.rotation.eulerAngles.y;
        // RotateTowards turns at most 2 degrees per frame and lands exactly on the target
        // rotation, so a 90 degree turn takes 45 frames.
        while (Mathf.Abs(deltaAngle) > 0.01f)
        {
            Quaternion newRot = Quaternion.RotateTowards(Singleton<DonePlayerMovement>.Instance.transform.rotation, posTargetObject.rotation, 2f);
            Singleton<DonePlayerMovement>.Instance.transform.rotation = newRot;
            deltaAngle = posTargetObject.rotation.eulerAngles.y - Singleton<DonePlayerMovement>.Instance.transform.rotation.eulerAngles.y;

            yield return null;
        }
        Debug.Log("DoorInteraction - Rotation complete");

        // Volume drops by 0.04 per frame, so starting from the 0.28 that Disengage restores, the
        // fade takes 7 frames.
        while (musicLoopSrc.volume > 0.001f)
        {
            musicLoopSrc.volume -= 0.04f;
            yield return null;
        }
        musicLoopSrc.Pause();

        Singleton<DonePlayerMovement>.Instance.anim.stabilizeFeet = true;
        Singleton<DonePlayerMovement>.Instance.anim.SetTrigger("WalkUpStairs");
        yield return new WaitForSeconds(4f);

        // ShowKey being true is what Disengage checks to choose the delayed exit.
        keyAnim.SetBool("ShowKey", true);
        doorSoundSrc.clip = slideOpenClip;
        doorSoundSrc.Play();

        // The filters are opened up while the slot is open. DelayedDisengage puts the music
        // lowpass back to 931 Hz with a Q of 1.
        alleyPeopleLowpass.cutoffFrequency = 800f;
        alleyMusicLowpass.cutoffFrequency = 1814f;
        alleyMusicLowpass.lowpassResonanceQ = 1.25f;

        faceSequence.gameObject.SetActive(true);
        StartCoroutine(faceSequence.Play());
        yield return new WaitForSeconds(0.4f);

        // The buttons start 0.4 seconds into the face animation and are not awaited. This sequence
        // only waits for the face's first pass to end.
        StartCoroutine(codeInteraction.PlayInteraction());
        while (faceSequence.isPlaying)
        {
            yield return null;
        }

        // While the code is being entered, the face loops frames 22 to 51 with a 3 second pause
        // between loops.
        faceSequence.startingFrame = 22;
        faceSequence.endingFrame = 51;
        faceSequence.loop = true;
        faceSequence.timeBetweenLoop = 3f;

        StartCoroutine(faceSequence.Play());

        // The player may back out only during code entry. Disengage then takes the delayed path
        // because ShowKey is set.
        engagementLocked = false;

        // Polled once per frame. CheckCode stays false until all four buttons report
        // passwordComplete.
        while (!codeInteraction.CheckCode())
        {
            yield return null;
        }

        engagementLocked = true;
        Debug.Log("DoorInteraction - Correct Code!");

        yield return new WaitForSeconds(0.6f);
        // Hides and destroys the buttons before the face plays its closing frames 50 to 80 once.
        codeInteraction.Disengage();

        faceSequence.Reset();
        faceSequence.startingFrame = 50;
        faceSequence.endingFrame = 80;
        faceSequence.loop = false;
        StartCoroutine(faceSequence.Play());

        while (faceSequence.isPlaying)
        {
            yield return null;
        }

        keyAnim.SetTrigger("Unlock");
        yield return new WaitForSeconds(0.3f);
        keyAnim.SetTrigger("CloseShutter");
        keyAnim.SetBool("ShowKey", false);
        doorSoundSrc.clip = slideCloseClip;
        doorSoundSrc.Play();

        yield return new WaitForSeconds(1f);
        faceSequence.gameObject.SetActive(false);

        yield return new WaitForSeconds(1.85f);
        doorSoundSrc.clip = doorOpenClip;
        doorSoundSrc.Play();

        while (doorMusicSrc.volume < 0.6)
        {
            doorMusicSrc.volume += 0.01f;
        }

        alleyMusicLowpass.enabled = false;
        yield return new WaitForSeconds(0.75f);

        Singleton<DonePlayerMovement>.Instance.anim.SetTrigger("WalkThruDoor");
        yield return new WaitForSeconds(1.45f);

        // The full quad and the hidden player mesh hand the view over to the ending sequence. The
        // main camera must carry a Rigidbody, whose gravity is switched on here.
        endFullQuadObj.SetActive(true);
        Singleton<DonePlayerMovement>.Instance.meshObject.SetActive(false);

        StartCoroutine(endingSequence.Play());
        Camera.main.GetComponent<Rigidbody>().useGravity = true;

        // Each frame this fades and detunes the door music and ramps up reverb and echo, clamping
        // decay to 0.9 and wet mix to 1. At 0.0001 per frame, a volume of 0.6 takes about 6000
        // frames to reach zero.
        while (doorMusicSrc.volume > 0f)
        {
            doorMusicSrc.volume -= 0.0001f;
            peopleSrc.volume -= 0.02f;
            carsSrc.volume -= 0.1f;

            doorMusicSrc.pitch -= 0.00017f;
            alleyMusicReverb.room += 0.8f;
            alleyMusicEcho.decayRatio += 0.001f;
            alleyMusicEcho.decayRatio = Mathf.Clamp(alleyMusicEcho.decayRatio, 0f, 0.9f);
            alleyMusicEcho.wetMix += 0.02f;
            alleyMusicEcho.wetMix = Mathf.Clamp(alleyMusicEcho.wetMix, 0f, 1f);

            Vector3 v = endingSequence.transform.parent.localPosition;
            
            // Slides the ending's parent right by 0.004 per frame while its x is more than 0.01
            // from zero. Starting from x = -1, this stops after 248 frames.
            if (Mathf.Abs(v.x) > 0.01f)
            {
                v.x += 0.004f;
                endingSequence.transform.parent.localPosition = v;
            }

            yield return null;
        }

        while (endingSequence.isPlaying)
            yield return null;

        // Once the ending has played through, frames 224 to 239 loop for 3 seconds before the
        // application quits.
        endingSequence.Reset();
        endingSequence.startingFrame = 224;
        endingSequence.endingFrame = 239;
        endingSequence.loop = true;

        StartCoroutine(endingSequence.Play());

        yield return new WaitForSeconds(3f);

        Debug.Log("SECRET THANKS MESSAGE <3");
        Application.Quit();
    }

    /// <summary>
    /// Refuses while engagementLocked is set, within 0.25 seconds of the start time recorded by the
    /// base PlayInteraction, or while a delayed exit is already running. With the key showing, it
    /// hides the key, walks the player down the stairs and returns true at once. That leaves
    /// base.Disengage, and with it the stopping of PlayInteraction, to the end of DelayedDisengage.
    /// Otherwise it restores the scene and calls base.Disengage now.
    /// </summary>
    public override bool Disengage()
    {
        Debug.Log("Pre-Disengaging...");

        if (engagementLocked || Mathf.Abs(m_timeAtStart - Time.time) < 0.25f)
        {
            Debug.Log("Cannot disengage");
            return false;
        }

        if (m_delayedDisengage)
            return false;

        Debug.Log(keyAnim.GetBool("ShowKey"));

        bool delayed = false;

        if (keyAnim.GetBool("ShowKey"))
        {
            m_delayedDisengage = true;
            delayed = true;

            keyAnim.SetBool("ShowKey", false);
            StartCoroutine(DelayedDisengage());

            Singleton<DonePlayerMovement>.Instance.anim.SetTrigger("WalkDownStairs");
        }

        // The code buttons are dismissed on either path.
        if (codeInteraction.playingInteraction)
            codeInteraction.Disengage();

        if (!delayed)
        {
            m_delayedDisengage = false;
            alleyColliderObj.SetActive(true);
            gameObject.layer = LayerMask.NameToLayer("Default");
            m_cursorSwitcher.enabled = true;

            musicLoopSrc.Play();
            // 0.28 is the alley music level, the same level DelayedDisengage fades back up to.
            musicLoopSrc.volume = 0.28f;
            return base.Disengage();
        }

        return true;
    }

    /// <summary>
    /// Backs out of the door over about 3.5 seconds plus the music fade. It closes the shutter,
    /// resets the face and the key triggers, and restores the filter, collider and layer. It then
    /// restarts the music and raises it by 0.01 per frame to 0.28, which takes about 28 frames from
    /// silence.
    /// </summary>
    IEnumerator DelayedDisengage()
    {
        yield return new WaitForSeconds(0.5f);
        keyAnim.SetTrigger("CloseShutter");

        yield return new WaitForSeconds(0.5f);
        faceSequence.Reset();
        // Clears Unlock and CloseShutter so that neither can fire when the key is shown on the
        // next attempt.
        keyAnim.ResetTrigger("Unlock");
        keyAnim.ResetTrigger("CloseShutter");
        doorSoundSrc.clip = slideCloseClip;
        doorSoundSrc.Play();

        alleyMusicLowpass.cutoffFrequency = 931f;
        alleyMusicLowpass.lowpassResonanceQ = 1f;

        alleyColliderObj.SetActive(true);
        gameObject.layer = LayerMask.NameToLayer("Default");

        yield return new WaitForSeconds(2f);

        musicLoopSrc.Play();

        while (musicLoopSrc.volume < 0.28f)
        {
            musicLoopSrc.volume += 0.01f;
            yield return null;
        }

        // The player is sent to the exit mark. Half a second later the cursor switcher and the
        // engagement are released.
        Singleton<DonePlayerMovement>.Instance.SetDestinationPos(posExitTargetObject.position);

        yield return new WaitForSeconds(0.5f);
        m_cursorSwitcher.enabled = true;
        m_delayedDisengage = false;

        base.Disengage();
    }
}
