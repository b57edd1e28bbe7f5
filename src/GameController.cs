using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    private static GameController instance;
    public float roundsLength;
    public CameraControl cameraControl;
    public Text messageText;
    public Text timerText;
    public GameObject[] characterPrefab;
    public PlayerManager[] players;

    public int numRoundsToWin = 5;
    public float startDelay = 3f;
    public float endDelay = 3f;

    private int roundNumber;
    [SerializeField]private float timer;
    private WaitForSeconds startWait;
    private WaitForSeconds endWait;
    private PlayerManager bomber;
    private PlayerManager roundWinner;
    private PlayerManager gameWinner;
    private List<PlayerIndex> usedIndex;

    /// <summary>
    /// Finds the controller in the scene the first time it is asked for, then keeps that reference.
    /// </summary>
    public static GameController Instance
    { 
        get
        {
            if(instance == null)
            {
                instance = FindObjectOfType<GameController>();
            }

            return instance;
        }
    }

    private void Start()
    {
        //Sets daclred time, displays it & uses used players list
        timer = roundsLength;
        // Formats the time as mm:ss, for example 125 seconds gives "02:05".
        string minutes = Mathf.Floor(timer / 60).ToString("00");
        string seconds = Mathf.Floor(timer % 60).ToString("00");
        timerText.text = "Time left: " + minutes + ":" + seconds;
        // Must exist before SpawnAllPlayers, because Setup reads it through CheckIndexUsed.
        usedIndex = new List<PlayerIndex>();

        //	Create the delays so they only have to be made once
        startWait = new WaitForSeconds(startDelay);
		endWait = new WaitForSeconds(endDelay);

		SpawnAllPlayers();
		SetCameraTargets();

		//	Once the players have been created and the camera is using them as targets, start the game
		StartCoroutine (GameLoop ());
    }

    //	This method is used to set each player up by disabling/enabling player control
    //	Checks if game controller can use the player's input
    private void SpawnAllPlayers()
    {
        int i = Random.Range(0, 2);

        for(int j = 0; j < players.Length; j++)
        {
            // Without a saved entry the player falls back to controller One and B0b.
            PlayerIndex index = PlayerIndex.One;
            PlayerChar plyChar = PlayerChar.B0b;

            //	This checks if a certain player has saved settings. If this is in the game it creates a new one with the saved values
            if (PlayerPrefs.HasKey("Player" + (j + 1) + "NumberIndex"))
            {
                index = (PlayerIndex)PlayerPrefs.GetInt("Player" + (j + 1) + "NumberIndex");
                plyChar = (PlayerChar)PlayerPrefs.GetInt("Player" + (j + 1) + "NumberChar");
            }

            int playerCharNum = 0;

            // Maps each character to its slot in characterPrefab, so the prefab array has to
            // follow the order Brainiac, B0b, Boris.
            switch(plyChar)
            {
                case PlayerChar.Brainiac:
                {
                    playerCharNum = 0;
                    break;
                }
                case PlayerChar.B0b:
                {
                    playerCharNum = 1;
                    break;
                }
                case PlayerChar.Boris:
                {
                    playerCharNum = 2;
                    break;
                }
            }

            players[j].playerIndex = index;
            //	Create an instance of the character prefab at the player spawn location
            players[j].instance = Instantiate(characterPrefab[playerCharNum], players[j].spawnPoint.position, players[j].spawnPoint.rotation);
            players[j].playerNumber = j + 1;
            // Each index is recorded as it is assigned, so later players skip controllers already
            // in use.
            usedIndex.Add(players[j].Setup(this));
        }
    }

    private void SetCameraTargets()
    {
        Transform[] t = new Transform[players.Length];

        for(int i = 0; i < t.Length; i++)
        {
            //  Gets player instance's transform
            t[i] = players[i].instance.transform;
        }

        //  Sets the camera target to the players' instances
        cameraControl.targets = t;
    }

    //	One complete round of the game
    private IEnumerator GameLoop()
    {
        yield return StartCoroutine(RoundStarting());
        yield return StartCoroutine(RoundPlaying());
        yield return StartCoroutine(RoundEnding());

        //  End of game check
        if(gameWinner != null)
            SceneManager.LoadScene(0);
        else
            StartCoroutine(GameLoop());
    }

    //	This is used to disable player control, display information about the round starting
    private IEnumerator RoundStarting()
    {
        //  Resets timer, displays it
        timer = roundsLength;
        string minutes = Mathf.Floor(timer / 60).ToString("00");
        string seconds = Mathf.Floor(timer % 60).ToString("00");
        timerText.text = "Time left: " + minutes + ":" + seconds;
        //  Reset and disable players
        ResetAllPlayers();
        DisablePlayerControl();
        //  Reset camera size
        cameraControl.SetStartSize();
        //  Increment round number
        roundNumber++;
        //  Displays current round number
        messageText.text = "Round " + roundNumber;
        //  Sets up the bomb on a random player
        int ind = Random.Range(0, players.Length);
        players[ind].SetUpBomb();
        StartCoroutine(VibrateAtStart(players[ind].playerIndex, ind));
        yield return startWait;
    }

    //	This is used to enable player control and display information about the round
    private IEnumerator RoundPlaying()
    {
        EnablePlayerControl();
        messageText.text = string.Empty;

        // The loop ends when the timer is clamped to exactly zero, which is why it is clamped and
        // not just allowed to go negative.
        while(!TimeIsUp())
        {
            timer -= Time.deltaTime;

            if(timer < 0)   timer = 0;

            string minutes = Mathf.Floor(timer / 60).ToString("00");
            string seconds = Mathf.Floor(timer % 60).ToString("00");
            timerText.text = "Time left: " + minutes + ":" + seconds;
                    
            yield return null;
        }

        timerText.text = "Time left: 00:00";
    }

    //	This is used to disable control, check for a round winner and game winner, and display a message
    private IEnumerator RoundEnding()
    {
        DisablePlayerControl();
        bomber = null;

        //  Find who had bomb and play effect
        bomber = GetBomber();
        //  Add points to everyone but the bomber
        AddPoints();
        // Runs after AddPoints so this round's point can be the one that reaches the target.
        gameWinner = GetGameWinner();
        // Set message to displays
        string message = EndMessage();
        messageText.text = message;

        // Clears both bomb flags on every player so no one keeps the bomb into the next round.
        foreach(PlayerManager ply in players)
        {
            ply.hasBomb = false;
            ply.userControl.hasBomb = false;
        }

        yield return endWait;
    }

    //  Checks if the time has run out
    private bool TimeIsUp()
    {
        return (timer == 0);
    }

    //  Give points to anyone not the bomber
    private void AddPoints()
    {
        foreach(PlayerManager ply in players)
        {
            if(ply != bomber)
            {
                ply.wins++;
            }
        }
    }

    //   Gets bomber and explodes, deactivates after 
    private PlayerManager GetBomber()
    {
        for(int i = 0; i < players.Length; i++)
        {
            if(players[i].hasBomb)
            {
                players[i].instance.GetComponent<PlayerController>().Explode();
                return players[i];
            }
        }

        return null;
    }

    //	This is used to check how many players are left active in the game
    private PlayerManager GetRoundWinner()
    {
        for(int i = 0; i < players.Length; i++)
        {
            if(players[i].instance.activeSelf)
            {
                return players[i];
            }
        }

        return null;
    }

    //	This is used to see if any player has won enough rounds to win the game
    private PlayerManager GetGameWinner()
    {
        for(int i = 0; i < players.Length; i++)
        {
            // Needs an exact match with the target, and every non-bomber gains a point each round,
            // so two players can reach it together; the earlier slot is the one picked.
            if(players[i].wins == numRoundsToWin)
            {
                return players[i];
            }
        }

        return null;
    }

    private string EndMessage()
    {
        string message = string.Empty;
		
        // If there is a winner then change the message to reflect that
        if(roundWinner != null)
		    message = roundWinner.coloredPlayerText + " Won the round!";
		
        // Add some line breaks after the initial message
		message += "\n\n\n\n";

        // Go through all the players and add each of their scores to the message
        for(int i = 0; i < players.Length; i++)
        {
            message += players[i].coloredPlayerText + ": " + players[i].wins + " Wins\n";
        }

        //  If there was a game winner, add that
        if(gameWinner != null)
            message = gameWinner.coloredPlayerText + " Won the game!";
		
		return message;
    }

    //	This function is used to turn all the players back on and reset their positions and properties
    private void ResetAllPlayers()
    {
        for(int i = 0; i < players.Length; i++)
        {
            players[i].Reset();
        }
    }

    //  Enables controls on all players
    private void EnablePlayerControl()
    {
        for(int i = 0; i < players.Length; i++)
        {
            players[i].EnableControl();
        }
    }

    //  Disables controls on all players
    private void DisablePlayerControl()
    {
        for(int i = 0; i < players.Length; i++)
        {
            players[i].DisableControl();
        }
    }

    //  Checks index
    public bool CheckIndexUsed(PlayerIndex playerIndex)
    {
        foreach(PlayerIndex index in usedIndex)
        {
            // Checked against the controllers already given to earlier players during spawning.
            if(index == playerIndex)
                return true;
        }

        return false;
    }

    //  Vibration for start of round
    public IEnumerator VibrateAtStart(PlayerIndex index, int ind)
    {
        GamePad.SetVibration(index, 1f, 1f);
        yield return new WaitForSeconds(0.5f);
        GamePad.SetVibration(index, 0f, 0f);
    }
}
