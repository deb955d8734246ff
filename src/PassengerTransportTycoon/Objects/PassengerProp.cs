/*
 * Serializable value type holding two animator controllers and two avatars, so Unity can store it
 * inside serialized objects.
 */
using System;
using UnityEngine;

namespace PassengerTransportTycoon.Objects
{
    [Serializable]
    public struct PassengerProp
    {
        public RuntimeAnimatorController controller1;
        public RuntimeAnimatorController controller2;
        public Avatar avatar1;
        public Avatar avatar2;
    }
}
