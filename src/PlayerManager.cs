/*
 * Holds one player's spawn point, spawned instance, score, pad index and bomb flag, and forwards
 * them to that instance's PlayerUserControl and PlayerController. Setup must run after instance is
 * assigned, since it fetches both components that SetUpBomb, EnableControl and DisableControl then
 * use. Reset returns the instance to its spawn point and reactivates it.
 */
using UnityEngine;
using XInputDotNetPure; // Required in C#

[System.Serializable]
public class PlayerManager
{
    public Transform spawnPoint;
    public int playerNumber;
    [HideInInspector] public string coloredPlayerText;
    [HideInInspector] public GameObject instance;
    [HideInInspector] public int wins;
    public PlayerIndex playerIndex;
    public bool hasBomb;
    bool playerIndexSet = false;
    GamePadState state;
    GamePadState prevState;

    public PlayerUserControl userControl;
    public PlayerController playerController;

    //  Grabs components for script access and checks indices against prev states
    public PlayerIndex Setup(GameController controller)
    {
        userControl = instance.GetComponent<PlayerUserControl>();
        playerController = instance.GetComponent<PlayerController>();

        if(hasBomb)
            playerController.StartCoroutine(playerController.BombVibrate(playerIndex));

		// Scans all four XInput slots; the last connected slot not yet in the controller's used
		// list wins.
		if (!playerIndexSet || !prevState.IsConnected)
		{
            for (int i = 0; i < 4; ++i)
            {
                PlayerIndex testPlayerIndex = (PlayerIndex)i;
                GamePadState testState = GamePad.GetState(testPlayerIndex);
                
                if (testState.IsConnected && !controller.CheckIndexUsed(testPlayerIndex))
                {
                    playerIndex = testPlayerIndex;
                    playerIndexSet = true;
                }
            }
        }

        // Player numbers 1 to 3 then map to slots Two, Three and Four, replacing the scan result;
        // any other number keeps it.
        switch(playerNumber)
        {
            case 1:
                playerIndex =  PlayerIndex.Two;
                break;
            case 2:
                playerIndex = PlayerIndex.Three;
                break;
            case 3:
                playerIndex =  PlayerIndex.Four;
                break;
        }

        // Shifts the stored state into prevState before polling, and both are handed to the user
        // control.
        prevState = state;
        state = GamePad.GetState(playerIndex);

        userControl.playerNumber = playerNumber;
        playerController.playerNumber = playerNumber;
        userControl.playerIndex = playerIndex;
        userControl.hasBomb = hasBomb;
        userControl.prevState = prevState;
        userControl.state = state;
        coloredPlayerText = "Player " + playerNumber;

        return playerIndex;
    }

    //  Controls bomb
    public void SetUpBomb()
    {
        userControl.lastController = null;
        playerController.lastOne = null;
        // Both flags are set because GameController reads hasBomb here while the user control
        // holds its own copy; clearing lastController and lastOne means no player is skipped when
        // checking nearby players.
        userControl.hasBomb = true;
        hasBomb = true;
    }

    //  Disables player controls
    public void DisableControl()
    {
        userControl.enabled = false;
        playerController.enabled = false;
    }

    //  Enables player controls
    public void EnableControl()
    {
        userControl.enabled = true;
        playerController.enabled = true;
        // Re-links the controller each time control is enabled, and a bomb holder's pad rumbles as
        // play begins.
        userControl.playerController = playerController;

        if(hasBomb)
            playerController.StartCoroutine(playerController.BombVibrate(playerIndex));
    }

    //  Resets players
    public void Reset()
    {
        instance.transform.position = spawnPoint.position;
        instance.transform.rotation = spawnPoint.rotation;
        // Toggling active off then on re-runs the components' OnDisable and OnEnable, resetting
        // anything they set up there.
        instance.SetActive(false);
        instance.SetActive(true);
    }
}
