using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;

// PLAYER PANEL SCRIPT

/// <summary>
/// Order must match the sprite order LockChoice maps from, and the int value is saved to
/// PlayerPrefs, so reordering changes stored choices.
/// </summary>
public enum PlayerChar
{
    Brainiac,
    B0b,
    Boris
}

public class PlayerPanel : MonoBehaviour {

    public Image arrowUp;
    public Image arrowDown;
    public Sprite[] charactersSprites;
    public Image playerImage;
    public Text playerText;
    public int currentIndex;
    public int playerNumber;
    public PlayerIndex playerIndex;
    public PlayerChar playerChar;
    public bool isLocked;

    // Script uses different integer values for players, instead of using the index, a player number 
    // is setup and that playerNumber is used to swich between characters
    public void SetupPanel(int pN, PlayerIndex pI)
    {
        // isLocked is not cleared here, so a locked panel stays locked after setup.
        currentIndex = 0;
        // charactersSprites needs at least one sprite here.
        playerImage.sprite = charactersSprites[currentIndex];
        playerNumber = pN;
        playerIndex = pI;
    }

    // Next character will be selected by equating the current index with the array of characters, as soon as the array of 3 characters ends it 
    // will loop as long as the player chooses the next character
    public void NextChar()
    {
        if (isLocked) { return; }

        currentIndex += 1;
        // With 3 sprites, index 2 goes to 3, which wraps to 0.
        if (currentIndex >= charactersSprites.Length) { currentIndex = 0; }
        playerImage.sprite = charactersSprites[currentIndex];
    }

    // Previous character will be selected by equating the current index with the array of characters, as soon as the index is at 0, a.k.a. the first
    // character the array will loop to the end
    public void PreviousChar()
    {
        if (isLocked) { return; }

        currentIndex -= 1;
        // With 3 sprites, index 0 goes to -1, which wraps to 2.
        if (currentIndex < 0) { currentIndex = charactersSprites.Length - 1; }
        playerImage.sprite = charactersSprites[currentIndex];
    }

    // Once the player has selected a character it will be locked in
    public void LockChoice()
    {
        if (isLocked) { return; }
        switch(currentIndex)
        {
            case 0:
                playerChar = PlayerChar.Brainiac;
                break;
            case 1:
                playerChar = PlayerChar.B0b;
                break;
            case 2:
                playerChar = PlayerChar.Boris;
                break;
            // Indexes above 2 keep the previous playerChar.
            default:
                break;
        }
        playerText.text = "Ready";
        isLocked = true;
        // Keys are per player, e.g. playerNumber 2 gives "Player2NumberIndex" and
        // "Player2NumberChar".
        PlayerPrefs.SetInt("Player" + playerNumber + "NumberIndex", (int)playerIndex);
        PlayerPrefs.SetInt("Player" + playerNumber + "NumberChar", (int)playerChar);
    }
}
