/*
 * Moves a player character along the main camera's ground-plane axes, taken once in Start, by
 * writing Rigidbody velocity directly, turning toward the movement and feeding the animator's
 * Speed parameter. It also plays taunts, and returns the first other player within detectionRadius
 * that is not lastOne. On Explode it hides the character, rumbles its pad through GameController
 * and spawns a short-lived explosion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XInputDotNetPure;

[RequireComponent(typeof(Rigidbody))]
public class PlayerController : MonoBehaviour
{
    [Header("Parameters")]
    [Space]
    public int playerNumber;
    public float accelaration;
    public float speed;
    public float turnSpeed;
    public float speedSmoothTime;
    public float secondsToVibrate;
    public float leftVibration;
    public float rightVibration;
    public float detectionRadius;
    public Rigidbody playerRigidbody;
    public Animator playerAnimator;
    public GameObject explosionPrefab;
    public AudioClip explosionClip;
    public AudioClip tauntClip;
    private Vector3 movement;
    private WaitForSeconds vibrateWait;

    /// <summary>
    /// Camera forward flattened onto the ground and its right-hand perpendicular; stick input is
    /// mapped onto these so pushing up moves away from the camera.
    /// </summary>
    private Vector3 forward;
    private Vector3 right;
    public PlayerIndex playerIndex;
    public PlayerController lastOne;
    float currentSpeed;
    bool isVibrating;

    void Start()
    {
        playerRigidbody = GetComponent<Rigidbody>();
        playerAnimator = GetComponent<Animator>();
        vibrateWait = new WaitForSeconds(secondsToVibrate);

        // Read once, so later camera rotations do not change the control axes.
        forward = Camera.main.transform.forward;
        forward.y = 0;
        forward = Vector3.Normalize(forward);
        // Rotating flattened forward 90 degrees about Y gives right: forward (0,0,1) becomes
        // (1,0,0).
        right = Quaternion.Euler(new Vector3(0, 90, 0)) * forward;
        movement = Vector3.zero;
    }

    public void Move(float xAxis, float yAxis)
    {
        Vector2 direction = new Vector2(xAxis, yAxis);

        bool isMoving = direction.magnitude > 0;

        Vector3 rightMovement = right * xAxis;
        Vector3 upMovement = forward * yAxis;

        // Normalizing gives full direction for any tilt and equal diagonal speed; a zero vector
        // stays zero and selects the stop branch below.
        movement = Vector3.Normalize(rightMovement + upMovement);

        //  Speed changes depending on if is receiving input
        if(movement != Vector3.zero)
        {
            // Eases toward speed by a fraction of accelaration times the fixed step on each call;
            // releasing the stick drops speed to zero at once.
            currentSpeed = Mathf.Lerp(currentSpeed, speed, accelaration * Time.fixedDeltaTime);
        }
        else
        {
            currentSpeed = 0;
        }

        //  Player moves
        movement = movement * currentSpeed * Time.deltaTime;

        //  Always forward
        if(movement != Vector3.zero)
        {
            Quaternion targetRotation = Quaternion.LookRotation(movement);
            // Keeps only the yaw so the character never tilts up or down.
            targetRotation.eulerAngles = new Vector3(0, targetRotation.eulerAngles.y, 0);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, turnSpeed * Time.fixedDeltaTime);
        }

        //  Sets animation parameter
        float value = isMoving ? 1 : 0;
        // Stick magnitude, not movement speed, drives the animation, so a light tilt animates
        // slower while still moving at full speed.
        float animSpeed = value * direction.magnitude;

        playerAnimator.SetFloat("Speed", animSpeed, speedSmoothTime, Time.deltaTime);

        //  Translates player through raw speed otherwise Rigidbody settings would make them in ice
        playerRigidbody.velocity = new Vector3(movement.x, playerRigidbody.velocity.y, movement.z);
    }

    public void UseTaunt(AudioSource audio)
    {
        //  Set trigger for animation and audio
        playerAnimator.SetTrigger("Taunt");
        audio.clip = tauntClip;
        audio.Play();
    }

    public PlayerController CheckEnemyInRadius()
    {
        //  Loops through each player
        PlayerManager[] players = GameController.Instance.players;
        foreach(PlayerManager ply in players)
        {
            //  If this player isn't user && player is less than detection radius OF user
            if(ply.instance != this.gameObject && Vector3.Distance(transform.position, ply.instance.transform.position) < detectionRadius)
            {
                //  If enemy player is NOT the last they took it from
                if(ply.instance.GetComponent<PlayerController>() != lastOne)
                {
                    // Returns the first match in array order; returns null when every nearby
                    // player is lastOne or none is within range.
                    return ply.instance.GetComponent<PlayerController>();
                }
            }
        }

        return null;
    }

    public IEnumerator BombVibrate(PlayerIndex index)
    {
        if(isVibrating)
        {
            yield return null;
        }

        isVibrating = true;
        GamePad.SetVibration(index, leftVibration, rightVibration);
        yield return vibrateWait;
        GamePad.SetVibration(index, 0.0f, 0.0f);
    }

    public void Explode()
    {
        //  Deactivates player 
        this.gameObject.SetActive(false);
        // Run on GameController because this GameObject was just deactivated and cannot run
        // coroutines itself.
        GameController.Instance.StartCoroutine(BombVibrate(playerIndex));
        //  Spawns explosion effect
        GameObject explosion = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        //  Deletes explosion after time
        Destroy(explosion, 1.5f); 
    }
}
