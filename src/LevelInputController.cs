/*
 * Runs the character-select lobby for three gamepads read on XInput slots Two, Three and Four.
 * Each frame compares every pad's state with its previous frame, so actions fire only on a press
 * edge. A first A press binds that pad to a free PlayerPanels entry and its panel, later A presses
 * lock the choice, D-pad up and down cycle characters, and Start reloads the scene. Once all three
 * locks are set, LevelManager loads the game.
 */
using UnityEngine;
using XInputDotNetPure;
using UnityEngine.SceneManagement;
public class LevelInputController : MonoBehaviour
{
    public LevelManager manager;
    public PlayerPanels[] playerPanels;
    public GameObject[] panels;
    public GameObject[] charObj;
    public GameObject[] joinObj;
    /// <summary>
    /// Indexed by panel slot 0 to 2 and copied into the joining entry; the pads themselves are read
    /// from fixed slots below, not from this array.
    /// </summary>
    public PlayerIndex[] playerIndex;
    /// <summary>
    /// Current and previous frame pad states for the three seats; each pair forms the press edge
    /// test.
    /// </summary>
    public GamePadState stateP1;
    public GamePadState stateP2;
    public GamePadState stateP3;
    public GamePadState prevStateP1;
    public GamePadState prevStateP2;
    public GamePadState prevStateP3;

    /// <summary>
    /// Set once a pad has claimed its panel; it switches that pad's A button from joining to
    /// locking.
    /// </summary>
    public bool p1Joined;
    public bool p2Joined;
    public bool p3Joined;

    public PlayerPanel playerPanel1;
    public PlayerPanel playerPanel2;
    public PlayerPanel playerPanel3;
    /// <summary>
    /// Set when a seat locks its character; all three together trigger the game load at the top of
    /// Update.
    /// </summary>
    public bool playerLock1;
    public bool playerLock2;
    public bool playerLock3;

    private void Start()
    {
        // The LevelManager must sit on this same GameObject, since LockClip and LoadGame are
        // called on it.
        manager = GetComponent<LevelManager>();
    }

    void Update()
    {
        // Checked before this frame's input, so the load starts one frame after the third lock.
        if(playerLock1 && playerLock2 && playerLock3)
        {
            manager.LoadGame();
        }

        //=========PLAYER 1 CONTROL=========
        if(!prevStateP1.IsConnected)
		{
            GamePadState testState = GamePad.GetState(PlayerIndex.Two);
        }

        // Shifting the last state into prevState before polling makes the Released-then-Pressed
        // test below fire only on the frame a button goes down; swapping these lines would compare
        // a state with itself.
        prevStateP1 = stateP1;
        stateP1 = GamePad.GetState(PlayerIndex.Two);

        // Edge test: released last frame, pressed now. Holding A therefore acts only once per
        // press rather than every frame.
        if(prevStateP1.Buttons.A == ButtonState.Released)
        {
            if(stateP1.Buttons.A == ButtonState.Pressed)
            {
                if(!p1Joined)
                {
                    // Picks the first PlayerPanels entry that has not joined, provided panel 0 is
                    // not already held by a joined entry, then breaks so only one entry is filled.
                    foreach(PlayerPanels ply in playerPanels)
                    {
                        //  Assigns player to panel
                        if(!CheckIfPlayerJoined(panels[0]) && !ply.hasJoined)
                        {
                            ply.panel = panels[0];
                            ply.playerNumber = 1;
                            ply.playerIndex = playerIndex[0];
                            ply.joinText = joinObj[0];
                            // Hides the join prompt and shows the character object for this panel
                            // slot.
                            ply.joinText.SetActive(false);
                            ply.charObj = charObj[0];
                            ply.charObj.SetActive(true);
                            ply.hasJoined = true;
                            playerPanel1 = ply.panel.GetComponent<PlayerPanel>();
                            // The panel receives seat number 1 and the index from playerIndex[0].
                            playerPanel1.SetupPanel(ply.playerNumber, ply.playerIndex);
                            p1Joined = true;
                            break;
                        }
                    }
                }

                else if(p1Joined)
                {
                    // Pressing A again after joining locks; LockChoice and the lock sound repeat
                    // on each further press, while playerLock1 simply stays true.
                    playerPanel1.LockChoice();
                    playerLock1 = true;
                    manager.LockClip();
                }
            }
        }

        // Up moves to the previous character and down to the next; both are ignored until this
        // seat has joined.
        if(prevStateP1.DPad.Up == ButtonState.Released)
        {
            if(stateP1.DPad.Up == ButtonState.Pressed)
            {
                if(p1Joined)
                {
                    playerPanel1.PreviousChar();
                }
            }
        }

        if(prevStateP1.DPad.Down == ButtonState.Released)
        {
            if(stateP1.DPad.Down == ButtonState.Pressed)
            {
                if(p1Joined)
                {
                    playerPanel1.NextChar();
                }
            }
        }

        if(prevStateP1.Buttons.Start == ButtonState.Released)
        {
            if(stateP1.Buttons.Start == ButtonState.Pressed)
            {
                // Start on any seat reloads the current scene, discarding all joins and locks.
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
        }

        //=========PLAYER 2 CONTROL=========
        if(!prevStateP2.IsConnected)
		{
            GamePadState testState = GamePad.GetState(PlayerIndex.Three);
        }

        // The second seat repeats the first seat's logic on pad slot Three with panel, join and
        // character slot 1.
        prevStateP2 = stateP2;
        stateP2 = GamePad.GetState(PlayerIndex.Three);

        if(prevStateP2.Buttons.A == ButtonState.Released)
        {
            if(stateP2.Buttons.A == ButtonState.Pressed)
            {
                if(!p2Joined)
                {
                    foreach(PlayerPanels ply in playerPanels)
                    {
                        //  Assigns player to panel
                        if(!CheckIfPlayerJoined(panels[1]) && !ply.hasJoined)
                        {
                            ply.panel = panels[1];
                            ply.playerNumber = 2;
                            ply.playerIndex = playerIndex[1];
                            ply.joinText = joinObj[1];
                            ply.joinText.SetActive(false);
                            ply.charObj = charObj[1];
                            ply.charObj.SetActive(true);
                            ply.hasJoined = true;
                            playerPanel2 = ply.panel.GetComponent<PlayerPanel>();
                            playerPanel2.SetupPanel(ply.playerNumber, ply.playerIndex);
                            p2Joined = true;
                            break;
                        }
                    }
                }

                else if(p2Joined)
                {
                    playerPanel2.LockChoice();
                    playerLock2 = true;
                    manager.LockClip();
                }
            }
        }

        if(prevStateP2.DPad.Up == ButtonState.Released)
        {
            if(stateP2.DPad.Up == ButtonState.Pressed)
            {
                if(p2Joined)
                {
                    playerPanel2.PreviousChar();
                }
            }
        }

        if(prevStateP2.DPad.Down == ButtonState.Released)
        {
            if(stateP2.DPad.Down == ButtonState.Pressed)
            {
                if(p2Joined)
                {
                    playerPanel2.NextChar();
                }
            }
        }

        if(prevStateP2.Buttons.Start == ButtonState.Released)
        {
            if(stateP2.Buttons.Start == ButtonState.Pressed)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
        }

        //=========PLAYER 3 CONTROL=========
        if(!prevStateP3.IsConnected)
		{
            GamePadState testState = GamePad.GetState(PlayerIndex.Four);
        }

        // The third seat uses pad slot Four and slot 2 of the panel, join and character arrays.
        prevStateP3 = stateP3;
        stateP3 = GamePad.GetState(PlayerIndex.Four);

        if(prevStateP3.Buttons.A == ButtonState.Released)
        {
            if(stateP3.Buttons.A == ButtonState.Pressed)
            {
                if(!p3Joined)
                {
                    foreach(PlayerPanels ply in playerPanels)
                    {
                        //  Assigns player to panel
                        if(!CheckIfPlayerJoined(panels[2]) && !ply.hasJoined)
                        {
                            ply.panel = panels[2];
                            ply.playerNumber = 3;
                            ply.playerIndex = playerIndex[2];
                            ply.joinText = joinObj[2];
                            ply.joinText.SetActive(false);
                            ply.charObj = charObj[2];
                            ply.charObj.SetActive(true);
                            ply.hasJoined = true;
                            playerPanel3 = ply.panel.GetComponent<PlayerPanel>();
                            playerPanel3.SetupPanel(ply.playerNumber, ply.playerIndex);
                            p3Joined = true;
                            break;
                        }
                    }
                }

                else if(p3Joined)
                {
                    playerPanel3.LockChoice();
                    playerLock3 = true;
                    manager.LockClip();
                }
            }
        }

        if(prevStateP3.DPad.Up == ButtonState.Released)
        {
            if(stateP3.DPad.Up == ButtonState.Pressed)
            {
                if(p3Joined)
                {
                    playerPanel3.PreviousChar();
                }
            }
        }

        if(prevStateP3.DPad.Down == ButtonState.Released)
        {
            if(stateP3.DPad.Down == ButtonState.Pressed)
            {
                if(p3Joined)
                {
                    playerPanel3.NextChar();
                }
            }
        }

        if(prevStateP3.Buttons.Start == ButtonState.Released)
        {
            if(stateP3.Buttons.Start == ButtonState.Pressed)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
        }
    }

    //  Check if player is already connected
    private bool CheckIfPlayerJoined(GameObject panel)
    {
        // Returns true only when some entry both points at this panel and has joined; an entry
        // left pointing at the panel without joining does not count.
        bool found = false;

        foreach(PlayerPanels ply in playerPanels)
        {
            if(ply.panel == panel)
            {
                if(ply.hasJoined)
                {
                    found = true;
                }
            }
        }

        return found;
    }
}
