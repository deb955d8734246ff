/*
 * A walker that moves itself through the target groups of its route. MoveToNextTarget asks the
 * group at curTargetGroupIndex for a free target and heads there (ToTarget), or waits (Waiting)
 * when none is free. Update moves it toward its destination at speed, facing the way it goes, and
 * on arrival calls its current target's OnReached once; the target and its links decide what comes
 * next (queue places through MoveToPos, the next group, or DestroySelf back to the pool).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelroNia
{
    public class EZAILerp : MonoBehaviour
    {
        public float speed = 10;

        [NonSerialized]
        public AIStateEnum AIState = AIStateEnum.None;

        /// <summary>
        /// Place in the current target's queue; 0 is the front.
        /// </summary>
        [NonSerialized]
        public int QueueIndex;

        /// <summary>
        /// The route. Links insert the next group at curTargetGroupIndex while the walker goes.
        /// </summary>
        public List<TargetEnum> TargetGroupList = new List<TargetEnum>();

        /// <summary>
        /// Index of the next group of the route to go to.
        /// </summary>
        [NonSerialized]
        public int curTargetGroupIndex;

        public List<TargetEnum> AngryTargetGroupList = new List<TargetEnum>();

        [NonSerialized]
        public TargetBase CurTarget;

        [NonSerialized]
        public bool canMove = true;

        /// <summary>
        /// Variant number of this walker: the trailing digits of its pool name, e.g. 7 for
        /// "PathFinder/Passenger7"; -1 without digits.
        /// </summary>
        public int SkinIndex
        {
            get
            {
                string poolName = name.Replace("(Clone)", "");
                int start = poolName.Length;
                while (start > 0 && char.IsDigit(poolName[start - 1]))
                {
                    start--;
                }
                return start < poolName.Length ? int.Parse(poolName.Substring(start)) : -1;
            }
        }

        private float baseSpeed;
        private Vector3 destination;
        private bool isReached = true;
        private bool isReverseRotate;
        private Animator animator;

        void Awake()
        {
            baseSpeed = speed;
            animator = GetComponent<Animator>();
        }

        void Update()
        {
            if (!canMove || isReached)
            {
                return;
            }

            if (AIState != AIStateEnum.ToTarget && AIState != AIStateEnum.ToRealPos && AIState != AIStateEnum.ToNextPos)
            {
                return;
            }

            Vector3 offset = destination - transform.position;
            float step = speed * Time.deltaTime;
            if (offset.magnitude <= step)
            {
                transform.position = destination;
                // Set first: OnReached may give a new destination at once.
                isReached = true;
                if (CurTarget)
                {
                    CurTarget.OnReached(this);
                }
                return;
            }

            transform.position += offset.normalized * step;
            Vector3 facing = new Vector3(offset.x, 0, offset.z);
            if (facing.magnitude > 0.0001f)
            {
                transform.rotation = Quaternion.LookRotation(isReverseRotate ? -facing : facing);
            }
        }

        /// <summary>
        /// isFirst starts the route from its first group (a walker fresh from the pool).
        /// </summary>
        public void MoveToNextTarget(bool isFirst)
        {
            if (isFirst)
            {
                curTargetGroupIndex = 0;
                QueueIndex = 0;
                canMove = true;
                isReverseRotate = false;
            }

            if (curTargetGroupIndex >= TargetGroupList.Count)
            {
                // End of the route; the scene's routes end at a destroying link before this.
                AIState = AIStateEnum.None;
                return;
            }

            TargetBase target = EZPath.Instance.GetTargetGroup(TargetGroupList[curTargetGroupIndex]).GetNextTarget();
            if (target)
            {
                curTargetGroupIndex++;
                GoToTarget(target);
                if (isFirst)
                {
                    SetUpDawnMoving(true);
                }
            }
            else
            {
                AIState = AIStateEnum.Waiting;
            }
        }

        /// <summary>
        /// Goes to a target of the first angry group; the route index stays, so the angry
        /// target's links add the next group where the route goes on. With none free the angry
        /// group goes into the route there (as LinkGroupSelector.WaitingAngryAction does), so
        /// MoveToNextTarget heads for it once a target is free.
        /// </summary>
        public void MoveToAngryTarget()
        {
            TargetBase target = null;
            if (AngryTargetGroupList.Count > 0)
            {
                target = EZPath.Instance.GetTargetGroup(AngryTargetGroupList[0]).GetNextAngryTarget();
                if (!target)
                {
                    TargetGroupList.Insert(curTargetGroupIndex, AngryTargetGroupList[0]);
                }
            }

            if (target)
            {
                GoToTarget(target);
            }
            else
            {
                AIState = AIStateEnum.Waiting;
            }
        }

        /// <summary>
        /// Sets a new destination and keeps AIState (the caller sets it). False: the move is taken;
        /// true: refused, because the walker is back in its pool.
        /// </summary>
        public bool MoveToPos(Vector3 pos)
        {
            if (!gameObject.activeInHierarchy)
            {
                return true;
            }

            destination = pos;
            isReached = false;
            return false;
        }

        /// <summary>
        /// Walking or standing animation; moving itself follows AIState.
        /// </summary>
        public void SetUpDawnMoving(bool isMoving)
        {
            if (animator)
            {
                animator.SetBool("run", isMoving);
            }
        }

        public void StopCarAnimation()
        {
            SetUpDawnMoving(false);
        }

        /// <summary>
        /// Faces backwards while moving (reversing into a parking place) until ResetRotateDirection.
        /// </summary>
        public void ReverseRotateDirection()
        {
            isReverseRotate = true;
        }

        public void ResetRotateDirection()
        {
            isReverseRotate = false;
        }

        public void DestroySelf()
        {
            EZPool.Instance.Destory(gameObject);
        }

        /// <summary>
        /// Back in the pool: forget the route and the speed changes of links.
        /// </summary>
        void OnDisable()
        {
            AIState = AIStateEnum.None;
            CurTarget = null;
            TargetGroupList.Clear();
            AngryTargetGroupList.Clear();
            curTargetGroupIndex = 0;
            QueueIndex = 0;
            canMove = true;
            isReached = true;
            isReverseRotate = false;
            speed = baseSpeed;
        }

        private void GoToTarget(TargetBase target)
        {
            CurTarget = target;
            AIState = AIStateEnum.ToTarget;
            destination = target.Position;
            isReached = false;
        }
    }
}
