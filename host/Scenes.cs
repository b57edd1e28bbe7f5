// The start's two scenes, built in code in place of Unity's scene files: the plainest content that
// lets every script run. Art and sound are blank placeholders with names.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using XInputDotNetPure;

/// <summary>
/// Each builder runs inside the engine's scene load, after the previous scene's objects are
/// destroyed. Every GameObject made here joins the scene through its constructor. The load then
/// calls Awake on the active ones, and Start waits for the first frame.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Scene 0: the menu with the character select and its animation.
    /// </summary>
    public static void Menu()
    {
        // Game.Play's song and quit commands reach the LevelManager through FindObjectOfType, so
        // they work only while this scene runs.
        GameObject menu = new GameObject("Menu");
        LevelManager manager = menu.AddComponent<LevelManager>();
        manager.audioAmbient = new GameObject("Ambient").AddComponent<AudioSource>();
        manager.audioEffects = new GameObject("Effects").AddComponent<AudioSource>();
        manager.charMusic = Blank<AudioClip>("CharMusic");
        manager.lockClip = Blank<AudioClip>("Lock");

        LevelInputController input = menu.AddComponent<LevelInputController>();
        // The four arrays are parallel by slot, and slot i pairs with playerIndex[i], so the slots
        // take pads Two, Three and Four and pad One has none.
        input.playerPanels = new PlayerPanels[3];
        input.panels = new GameObject[3];
        input.joinObj = new GameObject[3];
        input.charObj = new GameObject[3];
        input.playerIndex = new[] { PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four };
        for(int i = 0; i < 3; i++)
        {
            int number = i + 1;
            input.playerPanels[i] = new PlayerPanels();
            input.panels[i] = new GameObject("Panel" + number);
            input.joinObj[i] = new GameObject("JoinText" + number);
            input.charObj[i] = new GameObject("Character" + number);
            // While inactive, these objects get no Awake at load and no Start, Update or
            // coroutine.
            input.charObj[i].SetActive(false);

            PlayerPanel panel = input.panels[i].AddComponent<PlayerPanel>();
            panel.playerText = input.panels[i].AddComponent<Text>();
            panel.playerImage = input.charObj[i].AddComponent<Image>();
            panel.arrowUp = new GameObject("ArrowUp" + number).AddComponent<Image>();
            panel.arrowDown = new GameObject("ArrowDown" + number).AddComponent<Image>();
            // The order of PlayerChar
            panel.charactersSprites = new[] { Blank<Sprite>("Brainiac"), Blank<Sprite>("B0b"), Blank<Sprite>("Boris") };
        }

        GameObject animation = new GameObject("Navigator");
        Navigator navigator = animation.AddComponent<Navigator>();
        navigator.holder = animation.AddComponent<Image>();
        navigator.frames1 = new[] { Blank<Sprite>("Frame1"), Blank<Sprite>("Frame2"), Blank<Sprite>("Frame3"), Blank<Sprite>("Frame4") };
        navigator.framesPerSecond = 2;
    }

    /// <summary>
    /// Scene 1: the arena with its three player slots, the camera rig and one AI character.
    /// </summary>
    public static void Game()
    {
        GameObject rig = new GameObject("CameraRig");
        // With the 45° pitch set below, forward is (0, -0.71, 0.71), so the view from (0, 10, -10)
        // meets the floor at the origin, between the first two spawn points.
        rig.transform.position = new Vector3(0, 10, -10);
        // Looks down at the arena at an angle, so the players move along its flattened forward
        rig.transform.rotation = Quaternion.Euler(new Vector3(45, 0, 0));
        rig.AddComponent<Camera>();
        CameraControl cameraControl = rig.AddComponent<CameraControl>();

        // Engine.Prefab keeps the explosion out of the scene's object list, so it never updates
        // and no load destroys it; all three character prefabs share it.
        GameObject explosion = Engine.Prefab("Explosion");
        GameObject controllerObject = new GameObject("GameController");
        GameController controller = controllerObject.AddComponent<GameController>();
        controller.roundsLength = 20;
        controller.cameraControl = cameraControl;
        controller.messageText = new GameObject("MessageText").AddComponent<Text>();
        controller.timerText = new GameObject("TimerText").AddComponent<Text>();
        // The order of PlayerChar
        controller.characterPrefab = new[] { Character("Brainiac", explosion), Character("B0b", explosion), Character("Boris", explosion) };
        // Each spawn point is within the characters' detectionRadius of the other two
        Vector3[] spawns = { new Vector3(-1.5f, 0, 0), new Vector3(1.5f, 0, 0), new Vector3(0, 0, 2.6f) };
        // The spawns lie 3.00, 3.00 and about 3.002 apart, since sqrt(1.5² + 2.6²) = sqrt(9.01),
        // so every pair is under 3.5.
        controller.players = new PlayerManager[spawns.Length];
        for(int i = 0; i < spawns.Length; i++)
        {
            controller.players[i] = new PlayerManager { spawnPoint = new GameObject("SpawnPoint" + (i + 1)).transform };
            controller.players[i].spawnPoint.position = spawns[i];
        }

        // Wandering sets agent.speed to wanderingSpeed, and the agent moves speed × 0.02 a frame,
        // which is 0.07 units, so a point 5 units away takes about 72 frames.
        GameObject wanderer = new GameObject("AI");
        wanderer.transform.position = new Vector3(0, 0, 8);
        AI ai = wanderer.AddComponent<AI>();
        ai.agent = wanderer.AddComponent<NavMeshAgent>();
        ai.anim = wanderer.AddComponent<Animator>();
        ai.radius = 5;
        ai.wanderingSpeed = 3.5f;
        ai.secondsUntilSwitch = 5;
    }

    /// <summary>
    /// Builds a character prefab outside the scene. Instantiate copies its components and fields
    /// and points audioSource at the copy's own AudioSource, while explosionPrefab still names the
    /// shared prefab.
    /// </summary>
    static GameObject Character(string name, GameObject explosion)
    {
        GameObject character = Engine.Prefab(name);
        character.AddComponent<Rigidbody>();
        character.AddComponent<Animator>();
        PlayerController playerController = character.AddComponent<PlayerController>();
        playerController.speed = 250;
        playerController.accelaration = 10;
        playerController.turnSpeed = 10;
        playerController.speedSmoothTime = 0.1f;
        playerController.detectionRadius = 3.5f;
        playerController.secondsToVibrate = 0.5f;
        playerController.leftVibration = 0.5f;
        playerController.rightVibration = 0.5f;
        playerController.explosionPrefab = explosion;
        playerController.tauntClip = Blank<AudioClip>("Taunt");
        PlayerUserControl userControl = character.AddComponent<PlayerUserControl>();
        userControl.changeBomb = Blank<AudioClip>("ChangeBomb");
        userControl.audioSource = character.AddComponent<AudioSource>();
        return character;
    }

    /// <summary>
    /// A bare named asset: Object's constructor registers nothing with the engine, so it belongs to
    /// no scene and log lines show only its name.
    /// </summary>
    static T Blank<T>(string name) where T : Object, new()
    {
        return new T { name = name };
    }
}
