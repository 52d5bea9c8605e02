// The alley scene as the scene file would hold it: the game's scripts on their objects, wired as
// their fields and callers need. Art and sound are blank placeholders: clips with names only,
// frames as empty child objects, materials with no texture.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Scene
{
    public static void Build()
    {
        // Float parsing of typed commands and number printing then use a dot, whatever the
        // machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The old scene and its time are cleared first, so Build can run again in the same
        // process.
        EngineLoop.Clear();
        // The project settings: the tags are the names in DoneTags and Unity's own, and one layer.
        LayerMask.layers[8] = "IgnorePlayerCollision";

        // The controller carries DoneHashIDs, whose Awake hashes the animator parameter names
        // "Speed" and "AngularSpeed".
        GameObject controller = Make("GameController", 0f, 0f, 0f, null);
        controller.tag = DoneTags.gameController;
        controller.AddComponent<DoneHashIDs>();
        controller.AddComponent<DoneTags>();
        controller.AddComponent<ForceFrameRate>();

        // The player starts behind his mark, (-199.5, 0, -5.5), facing it.
        GameObject player = Make("Player", -199.5f, 0f, -12f, null);
        player.tag = DoneTags.player;
        // Gravity is off because every fixed step would otherwise pull the player down through the
        // ground.
        player.AddComponent<Rigidbody>().useGravity = false;
        player.AddComponent<NavMeshAgent>();
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        FootstepPlayer footsteps = player.AddComponent<FootstepPlayer>();
        // Each foot gets four step clips.
        footsteps.lftStepClips = new List<AudioClip> { Clip("StepL1"), Clip("StepL2"), Clip("StepL3"), Clip("StepL4") };
        footsteps.rgtStepClips = new List<AudioClip> { Clip("StepR1"), Clip("StepR2"), Clip("StepR3"), Clip("StepR4") };
        footsteps.knockClipA = Clip("KnockA");
        footsteps.knockClipB = Clip("KnockB");
        footsteps.paperLookClip = Clip("PaperLook");
        footsteps.paperPocketClip = Clip("PaperPocket");
        footsteps.clothRustleClip = Clip("ClothRustle");
        DonePlayerMovement movement = player.AddComponent<DonePlayerMovement>();
        // The mesh is a child at the player's own origin, so it moves and turns with him.
        movement.meshObject = Make("PlayerMesh", 0f, 0f, 0f, player.transform);
        // PlayerClips reads the Animator, FootstepPlayer and DonePlayerMovement from its own
        // object in Start, so all three must sit on the player.
        player.AddComponent<PlayerClips>();

        // The click marker: its intro is frames 0 to 5, then FlameController loops 5 to 30.
        GameObject flame = Make("Flame", 0f, 0f, 0f, null);
        FlameController flameController = flame.AddComponent<FlameController>();
        flameController.objMaterial = new Material();
        // All 30 frames share one Material instance, so a value such as "_Alpha" set on the shown
        // frame applies to every frame.
        Frames(flame, 30, flameController.objMaterial).endingFrame = 5;
        // The flame is made a prefab only after Frames has added its children, because Prefab
        // marks whatever children exist at that moment.
        movement.flameObject = EngineLoop.Prefab(flame);

        // The camera rig looks down on the alley from above its middle; the alley runs along x
        // from the player's end to the door at x = 0.
        GameObject door = Make("Door", 0f, 0f, 0f, null);
        // The rig hangs 100 units up over the alley's middle. Euler 90 about x turns its forward
        // axis to point down. The main camera is a child at the rig's origin, so it looks straight
        // down. Program.Point maps world spots to the screen through this camera, so moving the
        // rig changes where a spot lands on screen.
        GameObject rig = Make("CameraRig", -100f, 100f, 0f, null);
        rig.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        Animation cameraAnimation = rig.AddComponent<Animation>();
        // As the first clip added, CameraMove also becomes the animation's clip, and
        // Program.Status reads its state's time by that name.
        cameraAnimation.AddClip(new AnimationClip { name = "CameraMove", length = 10f, frameRate = 30f }, "CameraMove");
        CameraController cameraController = rig.AddComponent<CameraController>();
        cameraController.cameraAnimation = cameraAnimation;
        cameraController.followObject = player.transform;
        cameraController.targetObject = door;
        GameObject mainCamera = Make("Main Camera", 0f, 0f, 0f, rig.transform);
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        // Gravity is off so the camera rig does not fall.
        mainCamera.AddComponent<Rigidbody>().useGravity = false;

        // The cursor camera looks along z; the cursor keeps its depth of 1 in front of it.
        GameObject cursorCamera = Make("CursorCamera", 0f, -50f, 0f, null);
        // The cursor sits at local z 1, one unit along the cursor camera's view.
        GameObject cursor = Make("Cursor", 0f, 0f, 1f, cursorCamera.transform);
        CursorController cursorController = cursor.AddComponent<CursorController>();
        cursorController.cursorCamera = cursorCamera.AddComponent<Camera>();
        // Each cursor gets seven empty frames. The knock cursor uses the CursorKnock type, and the
        // other two use CursorBase.
        cursorController.cursorArrow = Cursor<CursorBase>("Arrow", cursor);
        cursorController.cursorEye = Cursor<CursorBase>("Eye", cursor);
        cursorController.cursorKnock = Cursor<CursorKnock>("Knock", cursor);

        GameObject intro = Make("Intro", 0f, 0f, 0f, null);
        IntroController introController = intro.AddComponent<IntroController>();
        // All 72 frames of the intro text play, since endingFrame is set to the frame count.
        introController.introTextObj = Frames(Make("IntroText", 0f, 0f, 0f, intro.transform), 72, null);
        introController.introTextObj.endingFrame = 72;
        introController.fadeInObj = Make("FadeQuad", 0f, 0f, 0f, intro.transform);
        // The fade quad gets its own material, separate from the flame's.
        introController.fadeInObj.AddComponent<MeshRenderer>().material = new Material();

        // The sign and the paper it hands on; clicking either claims the player, so neither walks.
        GameObject paper = Make("Paper", -197f, 1.5f, -2f, null);
        paper.AddComponent<BoxCollider>();
        Switch(paper, CursorController.CursorType.Eye);
        HandInteraction hand = paper.AddComponent<HandInteraction>();
        hand.handAnim = paper.AddComponent<Animator>();
        GameObject backdrop = Make("PaperBackdrop", -197f, 1f, -2f, null);
        backdrop.AddComponent<BoxCollider>();
        // The backdrop and the sign both reach the paper through the same HandInteraction.
        backdrop.AddComponent<HandDisengage>().handInteraction = hand;
        GameObject sign = Make("Sign", -197f, 0f, -2f, null);
        sign.AddComponent<BoxCollider>();
        Switch(sign, CursorController.CursorType.Eye);
        sign.AddComponent<SignInteraction>().handInteraction = hand;

        BuildDoor(door);

        GameObject clothes = Make("Clothes", -185f, 3f, 4f, null);
        // Gravity is off so the clothes stay hanging.
        clothes.AddComponent<Rigidbody>().useGravity = false;
        clothes.AddComponent<AudioSource>().clip = Clip("ClothSwish");
        clothes.AddComponent<BoxCollider>();
        clothes.AddComponent<ClothesRotate>();

        Make("Lantern1", -190f, 3f, 6f, null).AddComponent<ScalePulse>();
        Make("Lantern2", -150f, 3f, 6f, null).AddComponent<ScalePulse>();

        GameObject title = Make("IntroTitle", -199f, 2f, 6f, null);
        title.AddComponent<Animation>().AddClip(new AnimationClip { name = "Intro", length = 2f, frameRate = 24f }, "Intro");
        // 48 frames equal the Intro clip's 2 s at 24 frames a second.
        title.AddComponent<IntroSequencer>().endingFrame = 48;

        GameObject codeButton = Make("CodeButton", -100f, 1f, 5f, null);
        codeButton.AddComponent<BoxCollider>();
        codeButton.AddComponent<CodeButton>();
        // The button's endingFrame stays at its default of 1, so a default Play shows only frame
        // 0.
        Frames(codeButton, 77, null);
    }

    static void BuildDoor(GameObject door)
    {
        door.AddComponent<BoxCollider>();
        Switch(door, CursorController.CursorType.Knock);
        DoorInteraction interaction = door.AddComponent<DoorInteraction>();
        // Turning 90 degrees about y points the mark's forward axis along +x, toward the door at x
        // 0.
        interaction.posTargetObject = Make("DoorMark", -1.5f, 0f, 0f, null).transform;
        interaction.posTargetObject.rotation = Quaternion.Euler(0f, 90f, 0f);
        interaction.posExitTargetObject = Make("DoorExit", -5f, 0f, 0f, null).transform;
        interaction.keyAnim = Make("Key", -0.2f, 1.6f, 0f, door.transform).AddComponent<Animator>();
        interaction.faceSequence = Frames(Make("Face", -0.2f, 1.8f, 0f, door.transform), 80, null);
        // Only frames 0 to 21 of the face's 80 play by default, and the face starts hidden.
        interaction.faceSequence.endingFrame = 22;
        interaction.faceSequence.gameObject.SetActive(false);

        // The whisper button that the code puzzle spawns four of.
        GameObject button = Make("WhisperButton", 0f, 0f, 0f, null);
        button.AddComponent<AudioSource>();
        button.AddComponent<BoxCollider>();
        Switch(button, CursorController.CursorType.Arrow);
        // Frames, collider and cursor switch are all added before Prefab runs, so every spawned
        // copy carries them.
        button.AddComponent<WaveCodeButton>().seqPlayer = Frames(button, 46, null);
        GameObject code = Make("Code", -0.5f, 2f, 0f, door.transform);
        interaction.codeInteraction = code.AddComponent<CodeInteraction>();
        interaction.codeInteraction.codeButtonObj = EngineLoop.Prefab(button);
        interaction.codeInteraction.whisperAudio = new[] { Clip("Whisper1"), Clip("Whisper2"), Clip("Whisper3"), Clip("Whisper4") };
        // There is one pan level per whisper clip, spread evenly from left to right.
        interaction.codeInteraction.panLevels = new[] { -0.75f, -0.25f, 0.25f, 0.75f };

        interaction.alleyColliderObj = Make("AlleyCollider", -100f, 0f, 0f, null);
        interaction.alleyColliderObj.AddComponent<BoxCollider>();
        interaction.doorOpenBlockerObj = Make("DoorBlocker", -0.5f, 0f, 0f, door.transform);
        interaction.endFullQuadObj = Make("EndQuad", 0f, 0f, 0f, door.transform);
        // The ending's full-screen quad starts hidden.
        interaction.endFullQuadObj.SetActive(false);
        // The ending's parent starts off to the left and slides in.
        interaction.endingSequence = Frames(Make("Ending", 0f, 0f, 0f, Make("EndingParent", -2f, 0f, 0f, door.transform).transform), 240, null);
        // All 240 frames of the ending play.
        interaction.endingSequence.endingFrame = 240;

        // The alley music starts at volume 0.28, while the door music starts silent at 0.
        interaction.musicLoopSrc = Source("Music", door, "AlleyMusic", 0.28f);
        interaction.alleyMusicLowpass = interaction.musicLoopSrc.gameObject.AddComponent<AudioLowPassFilter>();
        interaction.alleyMusicLowpass.cutoffFrequency = 931f;
        interaction.alleyMusicReverb = interaction.musicLoopSrc.gameObject.AddComponent<AudioReverbFilter>();
        interaction.alleyMusicEcho = interaction.musicLoopSrc.gameObject.AddComponent<AudioEchoFilter>();
        // The door sound has no clip here, so its Play reports nothing until a clip is assigned.
        interaction.doorSoundSrc = Source("DoorSound", door, null, 1f);
        interaction.doorMusicSrc = Source("DoorMusic", door, "DoorMusic", 0f);
        interaction.carsSrc = Source("Cars", door, "Cars", 1f);
        interaction.peopleSrc = Source("People", door, "People", 1f);
        interaction.alleyPeopleLowpass = interaction.peopleSrc.gameObject.AddComponent<AudioLowPassFilter>();
        interaction.slideOpenClip = Clip("SlideOpen");
        interaction.slideCloseClip = Clip("SlideClose");
        interaction.doorOpenClip = Clip("DoorOpen");
    }

    static GameObject Make(string name, float x, float y, float z, Transform parent)
    {
        // The parent is set before the local position, so the coordinates are relative to the
        // parent. For example, the Key at (-0.2, 1.6, 0) sits just above the door's origin.
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        go.transform.localRotation = Quaternion.identity;
        return go;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>Gives the object a sequence player with count empty frames, rendered with material.</summary>
    static ObjectSequencePlayer Frames(GameObject go, int count, Material material)
    {
        for (int i = 0; i < count; i++)
        {
            // Frames are named Frame0, Frame1 and so on, in child order, which is the order the
            // sequence player indexes.
            GameObject frame = Make("Frame" + i, 0f, 0f, 0f, go.transform);
            if (material != null)
                frame.AddComponent<MeshRenderer>().material = material;
        }
        // An existing player is reused, so calling Frames twice on one object adds more frames to
        // the same sequence.
        return go.GetComponent<ObjectSequencePlayer>() ?? go.AddComponent<ObjectSequencePlayer>();
    }

    static T Cursor<T>(string name, GameObject cursor) where T : CursorBase
    {
        GameObject go = Make(name, 0f, 0f, 0f, cursor.transform);
        Frames(go, 7, null);
        return go.AddComponent<T>();
    }

    static void Switch(GameObject go, CursorController.CursorType type)
    {
        CursorSwitchObj switcher = go.AddComponent<CursorSwitchObj>();
        switcher.cursorType = type;
        switcher.moveCharOnClick = false;
    }

    static AudioSource Source(string name, GameObject door, string clip, float volume)
    {
        // Each source is a child at the door's origin.
        AudioSource source = Make(name, 0f, 0f, 0f, door.transform).AddComponent<AudioSource>();
        source.clip = clip == null ? null : Clip(clip);
        source.volume = volume;
        return source;
    }
}
