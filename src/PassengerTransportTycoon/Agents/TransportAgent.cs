/*
 * A vehicle agent that speeds up toward maxSpeed between nodes and brakes when its current node is
 * its boarding or alighting node. At the boarding node it waits stopTime seconds before anything
 * moves it on. FixedUpdate sets isWillArrival, changes the inherited speed, then runs the base
 * movement. HandleDestinationReached zeroes the speed on arrival at those nodes, and HandleLeft
 * closes the Transport component's doors.
 */
using PassengerTransportTycoon.Nodes;
using UnityEngine;
using System;
namespace PassengerTransportTycoon.Agents
{
    class TransportAgent : Agent
    {
        [Header("TransportAgent Prop")]
        public float maxSpeed = 5f;
        public float accelerationAdd = 5f;
        public float accelerationSub = 10f;
        public float stopTime = 5f;

        public bool isWillArrival = false;  //是否将要到达站点

        public Node getOnTransportNode = null;  //从此站点上车
        public Node getOffTransportNode = null; //在此站点下车
        
        public Node getOffPassengerNode = null; //到达此站点后乘客下车
        public Node[] OtherOnPassengerNodes;

        private float _stopTimer = 0;

        protected override void Start()
        {
            base.Start();
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void FixedUpdate()
        {
            // The boarding node's NodeSelectorBase is disabled while the vehicle approaches and is
            // re-enabled only after the stop timer runs out.
            if (getOnTransportNode == currentNode || (getOffTransportNode && getOffTransportNode == currentNode))
            {
                isWillArrival = true;
                if(getOnTransportNode == currentNode)
                {
                    currentNode.GetComponent<Node.NodeSelectorBase>().enabled = false;
                }
            }
            else
            {
                isWillArrival = false;
            }

            if (isWillArrival)
            {
                // Braking starts once the remaining distance is within maxSpeed·t − a·t²/2, where
                // t = maxSpeed/accelerationSub; this equals maxSpeed²/(2·accelerationSub). The
                // defaults 5 and 10 give t = 0.5 s and a braking distance of 1.25 units.
                var t = (maxSpeed / accelerationSub);
                if ((m_DestinationPoint - transform.position).magnitude
                    <= maxSpeed * t - accelerationSub * Math.Pow(t, 2) / 2)
                {
                    if (speed != 0)
                    {
                        speed -= accelerationSub * Time.fixedDeltaTime;
                        // Braking never goes below 0.5, so the vehicle keeps moving until it
                        // reaches the node. Speed becomes 0 only in HandleDestinationReached.
                        if (speed < 0.5f)
                            speed = 0.5f;
                    }
                }
                else
                {
                    speed += accelerationAdd * Time.fixedDeltaTime;
                    if (speed > maxSpeed)
                    {
                        speed = maxSpeed;
                    }
                }

                // The stop timer runs only while the vehicle stands at the boarding node with
                // speed exactly 0.
                if (getOnTransportNode == currentNode && speed == 0)
                {
                    _stopTimer += Time.fixedDeltaTime;
                    if(_stopTimer >= stopTime)
                    {
                        _stopTimer = 0;
                        // For ParentId 19 or 20 the Animator's run flag is set instead of
                        // re-enabling the node selector.
                        if (GetComponent<Objects.Transport>().ParentId == 19 || GetComponent<Objects.Transport>().ParentId == 20)
                        {
                            GetComponent<Animator>().SetBool("run", true);
                        }
                        else
                        {
                            currentNode.GetComponent<Node.NodeSelectorBase>().enabled = true;
                        }                       
                    }
                }
            }
            else
            {
                speed += accelerationAdd * Time.fixedDeltaTime;
                if (speed > maxSpeed)
                {
                    speed = maxSpeed;
                }
            }
            base.FixedUpdate();
        }

        protected override void HandleDestinationReached()
        {
            if (isWillArrival)
            {
                speed = 0;
            }
            base.HandleDestinationReached();
        }

        protected override void HandleLeft()
        {
            base.HandleLeft();
            GetComponent<Objects.Transport>().closeDoor();
        }
    }
}
