using System;
using UnityEngine;

namespace Core.Utilities
{
    // A guide step id and the object the camera pans to for it.
    [Serializable]
    public class CameraPanTo
    {
        public int id;
        public GameObject go;
    }
}
