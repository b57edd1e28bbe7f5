using XInputDotNetPure;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerUserControl : MonoBehaviour {

    public PlayerController lastController, controller;
    public int playerNumber;
    public PlayerIndex playerIndex;
    
    public GamePadState state, prevState;
    public bool hasBomb;
    public AudioClip changeBomb;
    public PlayerController playerController;
    public AudioSource audioSource;

    private float horizontalValue;
    private float verticalValue;
    // Use this for initialization
    void Start()
    {
        playerController = GetComponent<PlayerController>();
        // Copies the pad index to the controller, so playerIndex must be set before Start runs.
        playerController.playerIndex = playerIndex;
    }

    // Update is called once per frame
    void Update()
    {
        // Check if the controller is connected
        if (!prevState.IsConnected)
        {
            GamePadState testState = GamePad.GetState(playerIndex);
        }
        // Constantly getting controller feedback from the controllers, this will be the only script that loads buttons and axis from
        // the controller and only allows things to happen if a certain button is pressed, also allows for vibration to exist within the
        // same frame as a button press
        prevState = state;
        state = GamePad.GetState(playerIndex);
        // Buttons act on release, pressed last frame and released this frame, so one press fires
        // only once.
        if (prevState.Buttons.A == ButtonState.Pressed)
        {
            // controller is the enemy found at the end of the previous Update; the lastController
            // check stops the bomb going straight back to whoever passed it.
            if (state.Buttons.A == ButtonState.Released && controller && hasBomb && controller != lastController)
            {
                // Coroutines is used to make the vibration feel like it has a duration to it, more of a vibration than just a
                // slight vibration in frame 1 while the code executes it
                StartCoroutine(controller.BombVibrate(controller.GetComponent<PlayerUserControl>().playerIndex));
                StartCoroutine(playerController.BombVibrate(playerIndex));

                // This will allow for multplayer modes while less than 2 players hang around, as soon as the bomb is dropped it
                // needs to be connected
                foreach (PlayerManager P in GameController.Instance.players)
                {
                    // Keeps the GameController player records in step with the hasBomb flags on
                    // the components.
                    if (P.instance == gameObject)
                    {
                        P.hasBomb = false;
                    }
                    if (P.instance == controller.gameObject)
                    {
                        P.hasBomb = true;
                    }
                }

                controller.GetComponent<PlayerUserControl>().hasBomb = true;
                controller.GetComponent<PlayerUserControl>().lastController = playerController;
                controller.lastOne = playerController;
                hasBomb = false;
                audioSource.clip = changeBomb;
                audioSource.Play();
            }
        }

        // Will taunt the other players
        if (prevState.Buttons.B == ButtonState.Pressed)
        {
            if (state.Buttons.B == ButtonState.Released)
            {
                playerController.UseTaunt(audioSource);
            }
        }

        // Will send the player to the menu
        if (prevState.Buttons.Start == ButtonState.Pressed)
        {
            if (state.Buttons.Start == ButtonState.Released)
            {
                SceneManager.LoadScene(0);
            }
        }
        // Once again allows for multplayer genericism to exist and allows for the player to always array the bomb with them
        horizontalValue = state.ThumbSticks.Left.X;
        verticalValue = state.ThumbSticks.Left.Y;
        // Read by the pass check on the next frame.
        controller = playerController.CheckEnemyInRadius();
    }

    void FixedUpdate()
    {
        playerController.Move(horizontalValue, verticalValue);
    }

    public void StartBomb()
    {
        // Vibrates only this player's pad.
        StartCoroutine(playerController.BombVibrate(playerIndex));
    }
}
