using UnityEngine;
using XInputDotNetPure;

/// <summary>
/// Holds no behaviour; Start and Update are empty.
/// </summary>
public class PlayerSFX : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

}
