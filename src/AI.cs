/*
 * Runs a wandering agent on a generic state machine that this component owns. Start builds the
 * machine and enters Wandering.Instance. Each Update counts whole seconds, flips switchState every
 * secondsUntilSwitch of them, then ticks the current state. GenerateNewPosition picks a random
 * point around the agent at its own height, and only while positionToWander is Vector3.zero, so
 * that zero vector marks that a new target is wanted.
 */
using UnityEngine;
using UnityEngine.AI;
using AIState;

public class AI : MonoBehaviour
{
    [Header("Components")]
    [Space]
    public Animator anim;
    public NavMeshAgent agent;
    [Header("Parameters")]
    [Space]
    public float wanderingSpeed;
    public float radius;
    public Vector3 positionToWander;
    public Vector3 lastPos;
    [Space]
    public bool switchState;
    public float switchTimer;
    public int secondsUntilSwitch;
    public int seconds;

    public AIState.StateMachine<AI> stateMachine{get; set;}

    void Start()
    {
        stateMachine = new AIState.StateMachine<AI>(this);
        stateMachine.ChangeState(Wandering.Instance);
        switchTimer = Time.time;
    }

    void Update()
    {
        // Counts at most one second per frame, measured from the last tick rather than from Start.
        if(Time.time > switchTimer + 1)
        {
            switchTimer = Time.time;
            seconds++;
        }
        
        // With secondsUntilSwitch of 5, switchState flips every five counted seconds and the count
        // restarts from zero.
        if(seconds == secondsUntilSwitch)
        {
            seconds = 0;
            switchState = !switchState;
        }

        stateMachine.Update();
    }

    public void GenerateNewPosition()
    {
        if(positionToWander == Vector3.zero)
        {
            Vector3 pos = Random.insideUnitSphere * radius + transform.position;
            pos.y = transform.position.y;

            // Rerolls until the point is at least 2 units away, when the radius leaves room for
            // one; a smaller radius keeps the first point.
            while(radius > 2 && Vector3.Distance(transform.position, pos) < 2)
            {
                pos = Random.insideUnitSphere * radius + transform.position;
                pos.y = transform.position.y;
            }

            positionToWander = pos;
        }
        else
        {
            return;
        }
    }
}
