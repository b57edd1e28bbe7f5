using UnityEngine;
using UnityEngine.AI;

namespace AIState
{
    /// <summary>
    /// Holds one current state per owner and passes the owner into each state call.
    /// </summary>
    public class StateMachine<T>
    {
        public T Owner;

        public StateMachine(T _owner)
        {
            Owner = _owner;

            currentState = null;
        }

        public State<T> currentState{get; private set;}

        /// <summary>
        /// Calls the old state's exit before the new state's enter; the new state must not be null.
        /// </summary>
        public void ChangeState(State<T> _newState)
        {
            if(currentState != null)
            {
                currentState.ExitState(Owner);
            }

            currentState = _newState;
            currentState.EnterState(Owner);
        }

        /// <summary>
        /// Does nothing until a first state has been set.
        /// </summary>
        public void Update()
        {
            //if this class instance ISN'T null
            if(currentState != null)
            {
                currentState.UpdateState(Owner);
            }
        }
    }

    //this is an abstract class - it cannot be instantiated on its own
    //it's sole purpose is to provide a base for each state
    public abstract class State<T>
    {
        public abstract void EnterState(T _owner);

        public abstract void ExitState(T _owner);

        public abstract void UpdateState(T _owner);
    }
}
