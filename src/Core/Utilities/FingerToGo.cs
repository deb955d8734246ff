using System;
using UnityEngine;

namespace Core.Utilities
{
    // A guide step id and the object the guide's finger points at.
    [Serializable]
    public class FingerToGo
    {
        public int id;
        public GameObject go;
    }
}
