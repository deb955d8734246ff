/*
 * Vehicle agent that brakes into stop nodes, holds there for a timed stop, and after departing
 * waits until passengers targeting the boarding nodes are gone. Update picks the speed first and
 * then calls the base update, which moves the vehicle at that speed. Arrival at a stop sets
 * _isStop, and the stop timer then re-enables the stop node's selector so the vehicle can leave.
 * Leaving disables that selector again and starts the passenger wait, so each later vehicle is
 * held at the stop until its own timer runs out. Animator vehicles with ParentId 19 or 20 start
 * and stop through the Animator "run" flag instead.
 */
using System;
using Core.Utilities;
using UnityEngine;
using PassengerTransportTycoon.Entities;
using PassengerTransportTycoon.VirtualNodes;

namespace PassengerTransportTycoon.VirtualAgents
{
    public class VirtualTransportAgent : VirtualAgent
    {
        public bool isWillArrival;

        public VirtualNode getOnTransportNode;
        public VirtualNode getOffTransportNode;

        public VirtualNode getOnPassengerNode;
        public VirtualNode getOffPassengerNode;

        public VirtualNode[] OtherOnPassengerNodes;

        public TransportEntity transportEntity;

        public float maxSpeed = 5; //最大速度
        public float accelerationAdd = 5; //加速度
        public float accelerationSub = 10; //减速度
        public float stopTime = 5; //执行停靠任务时间

        float _stopTimer=0;
        /// <summary>
        /// Highest speed seen since the approach to the current stop began; it sets the braking
        /// distance and is reset to 0 on arrival.
        /// </summary>
        float _stopSpeed;

        float _startTimer = 0; //起步进站倒计时
        float _endTimer = 0; //出站倒计时

        int _slowFrame = 1;
        bool _isStop = false;
        public bool IsStop
        {
            get
            {
                return _isStop;
            }
        }


        /// <summary>
        /// Set on leaving the boarding stop; while it is set and passengers still target the
        /// boarding nodes' chains, speed is held at 0.
        /// </summary>
        bool _isWaitPassenger =false;

        public VirtualTransportAgent(TransportEntity entity) : base(entity)
        {
            transportEntity = entity;
        }

        /// <summary>
        /// Clears stop and wait state after the base Initialize, which moves the agent to
        /// currentNode, so currentNode must already be assigned.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            _stopTimer = 0;
            _slowFrame = 1;
            _isStop = false;
            _startTimer = 0;
            _endTimer = 0;
            _isWaitPassenger = false;
            if (transportEntity.transport.ParentId == 13&& Global.testID==0)
            {
                Global.testID = transportEntity.gameObject.GetInstanceID();
            }
        }

        public override void Update()
        {
            if(transportEntity.gameObject.GetComponent<Animator>())
            {
                // For these ParentId values the Animator drives the stop: more than 4 of
                // accumulated m_deltaTime while running re-enables the current node's selector,
                // and 6 while not running sets _isStop.
                if (transportEntity.transport.ParentId == 19 || transportEntity.transport.ParentId == 20)
                {
                    if (transportEntity.gameObject.GetComponent<Animator>().GetBool("run"))
                    {
                        _endTimer += m_deltaTime;
                        if (_endTimer > 4)
                        {
                            _endTimer = 0;
                            if (currentNode.virtualNodeSelectorBase != null && currentNode.virtualNodeSelectorBase.enabled == false)
                            {
                                currentNode.virtualNodeSelectorBase.enabled = true;
                            }
                        }
                    }
                    else
                    {
                        _startTimer += m_deltaTime;
                        if (_startTimer >= 6)
                        {
                            _startTimer = 0;
                            _isStop = true;
                        }
                    }
                }
            }

            // Only the boarding and alighting nodes count as stops; getOffTransportNode may be
            // null.
            if(getOnTransportNode==currentNode|| (getOffTransportNode != null&&getOffTransportNode == currentNode))
            {
                isWillArrival = true;
                if (_stopSpeed < speed)
                {
                    _stopSpeed = speed;
                }
            }
            else
            {
                isWillArrival = false;
            }

            
            if (isWillArrival)
            {
                // Braking distance is v*t - a*t^2/2 with t = v/a, which equals v^2/(2a). With
                // _stopSpeed 5 and accelerationSub 10, t is 0.5 and braking starts within 1.25 of
                // the node.
                float brakeTime = _stopSpeed / accelerationSub;

                if (distanceToCurrentNode <= (_stopSpeed * brakeTime - accelerationSub * Math.Pow(brakeTime,2)/2))
                {
                    if (speed != 0)
                    {
                        speed -= accelerationSub * m_deltaTime;
                        if (speed < 10)
                        {
                            speed = 10;
                        }                        
                    }
                }
                else
                {
                    // Outside the braking zone the vehicle accelerates by accelerationAdd per
                    // second up to maxSpeed, unless it is still waiting for passengers after
                    // leaving the boarding stop.
                    if (getOnPassengerNode != null && _isWaitPassenger)
                    {
                        bool nobodyWaiting = true;
                        // The wait lasts while any agent targets the chain of getOnPassengerNode
                        // or of any non-null OtherOnPassengerNodes entry. Once none do, the wait
                        // flag stays cleared until the next departure.
                        if (getOnPassengerNode.GetTerminalAgentsCount() > 0)
                        {
                            nobodyWaiting = false;
                        }
                        else if (OtherOnPassengerNodes.Length != 0)
                        {
                            for (int i = 0; i < OtherOnPassengerNodes.Length; i++)
                            {
                                if (OtherOnPassengerNodes[i] != null && OtherOnPassengerNodes[i].GetTerminalAgentsCount() > 0)
                                {
                                    nobodyWaiting = false;
                                    break;
                                }
                            }
                        }
                            

                        if (nobodyWaiting)
                        {
                            _isWaitPassenger = false;
                            speed += accelerationAdd * m_deltaTime;
                            if (speed > maxSpeed)
                            {
                                speed = maxSpeed;
                            }
                        }
                        else
                        {
                            speed = 0;
                        }
                    }
                    else
                    {
                        _isWaitPassenger = false;
                        speed += accelerationAdd * m_deltaTime;
                        if (speed > maxSpeed)
                        {
                            speed = maxSpeed;
                        }
                    }
                }



                // The stop timer runs only at the boarding node, and only after arrival has set
                // _isStop.
                if (getOnTransportNode == currentNode)
                {
                    if (_isStop)
                    {
                        _stopTimer += m_deltaTime;

                        // This assigns the field, so a stopTime of 10 stays in effect after the
                        // guide check stops passing.
                        if (Global.isGuideRuning(true))
                        {
                            stopTime = 10;
                        }

                        // The stop ends at once if other agents also target this node and this
                        // vehicle is the nearest one, or if the vehicle is full.
                        if (getOnTransportNode.GetAgentsCount() > 1 && getOnTransportNode.GetFirstAgent() == this)
                        {
                            _stopTimer = stopTime;
                        }

                        if (transportEntity.transport.curPassenger == transportEntity.transport.maxPassenger)
                        {
                            _stopTimer = stopTime;
                        }

                        // Ending the stop starts the Animator run for ParentId 19 or 20, whose
                        // selector the Animator branch above re-enables later. Otherwise it
                        // re-enables the node's selector directly so the base update can pick a
                        // next node.
                        if (_stopTimer >= stopTime)
                        {
                            _stopTimer = 0;
                            if (transportEntity.gameObject.GetComponent<Animator>())
                            {
                                if (transportEntity.transport.ParentId == 19 || transportEntity.transport.ParentId == 20)
                                {
                                    transportEntity.gameObject.GetComponent<Animator>().SetBool("run", true);
                                    EffectsManager.instance.SpawnParticleEffect(transportEntity.gameObject.transform, ParticleName.SpaceshipDust, false, "0", false, "XXXX");
                                    _isStop = false;

                                }
                                else
                                {
                                    currentNode.virtualNodeSelectorBase.enabled = true;
                                }
                            }
                            else
                            {
                                currentNode.virtualNodeSelectorBase.enabled = true;
                            }
                        }
                    }
                }


            }
            else
            {
                // Between stops the same passenger wait applies before the vehicle accelerates
                // toward maxSpeed.
                if (getOnPassengerNode != null && _isWaitPassenger)
                {
                    bool nobodyWaiting = true;
                    if (getOnPassengerNode.GetTerminalAgentsCount() > 0)
                    {
                        nobodyWaiting = false;
                    }
                    else if (OtherOnPassengerNodes.Length !=0)
                    {
                        for (int i = 0; i < OtherOnPassengerNodes.Length; i++)
                        {
                            if (OtherOnPassengerNodes[i] != null && OtherOnPassengerNodes[i].GetTerminalAgentsCount() > 0)
                            {
                                nobodyWaiting = false;
                                break;
                            }
                        }
                    }

                    if (nobodyWaiting)
                    {
                        _isWaitPassenger = false;
                        speed += accelerationAdd * m_deltaTime;
                        if (speed > maxSpeed)
                        {
                            speed = maxSpeed;
                        }
                    }
                    else
                    {
                        speed = 0;
                    }
                }
                else
                {
                    _isWaitPassenger = false;
                    speed += accelerationAdd * m_deltaTime;
                    if (speed > maxSpeed)
                    {
                        speed = maxSpeed;
                    }
                }
            }



            // Moves using the speed chosen above.
            base.Update();
        }

        /// <summary>
        /// Runs before the base handler, which raises agentReached. At a stop the vehicle halts,
        /// and at the alighting node it unloads passengers to getOffPassengerNode.
        /// </summary>
        protected override void HandleDestinationReached()
        {


            if (isWillArrival)
            {
                speed = 0;
                _stopSpeed = 0;


                if (getOffTransportNode == currentNode)
                {
                    transportEntity.transport.getOffPassenger(getOffPassengerNode);
                }


                // Animator vehicles with ParentId 19 or 20 get _isStop from the Animator branch of
                // Update instead.
                if (transportEntity.gameObject.GetComponent<Animator>())
                {
                    if (transportEntity.transport.ParentId != 19 && transportEntity.transport.ParentId != 20)
                    {
                        _isStop = true;
                    }
                }
                else
                {
                    _isStop = true;
                }
            }

            base.HandleDestinationReached();
        }
        /// <summary>
        /// Called while currentNode is still the node being left. Doors close on every departure,
        /// and leaving the boarding node disables its selector and starts the passenger wait.
        /// </summary>
        protected override void HandleLeft()
        {
            base.HandleLeft();
            transportEntity.transport.closeDoor();

            if (isWillArrival == true)
            {
                _isStop = false;

                if (getOnTransportNode == currentNode)
                {
                    currentNode.virtualNodeSelectorBase.enabled = false;
                    _isWaitPassenger = true;
                }
            }
        }
    }
}
