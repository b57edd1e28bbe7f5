using UnityEngine;

namespace AIState
{
    /// <summary>
    /// Walks the owner from one random point to the next; one instance is shared by every owner.
    /// </summary>
    public class Wandering : State<AI>
    {
        private static Wandering instance;

        public static Wandering Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new Wandering();
                }

                return instance;
            }
        }

        public override void EnterState(AI _owner)
        {
            _owner.agent.speed = _owner.wanderingSpeed;
        }

        public override void ExitState(AI _owner)
        {
        }

        public override void UpdateState(AI _owner)
        {
            //only gives a new point once the last one has been reached
            _owner.GenerateNewPosition();
            _owner.agent.SetDestination(_owner.positionToWander);

            bool arrived = Vector3.Distance(_owner.transform.position, _owner.positionToWander) < 0.1f;

            //setting it back to zero makes the next update pick another point
            if(arrived)
            {
                _owner.positionToWander = Vector3.zero;
            }

            _owner.anim.SetFloat("Speed", arrived ? 0 : 1, 0.1f, Time.deltaTime);
        }
    }
}
