/*
 * A plain serializable record of the panel, seat number, pad index and UI objects held by one
 * joining player.
 */
using UnityEngine;
using XInputDotNetPure;

[System.Serializable]
public class PlayerPanels
{
    public GameObject panel; 
    public int playerNumber;
    public PlayerIndex playerIndex;
    public GameObject joinText;
    public GameObject charObj;
    public bool hasJoined;
}
