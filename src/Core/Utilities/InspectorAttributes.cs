/*
 * Declares attributes that mark inspector fields and methods, along with a serializable path point
 * that pairs a position with a delay.
 */
using UnityEngine;

namespace Core.Utilities
{
    //Information attributes
    public class InformationAttribute : PropertyAttribute
    {
        public InformationAttribute(string message,InformationType type, bool messageAfterProperty)
        {
        }
        public enum InformationType
        {
            Error,
            Info,
            None,
            Warning
        }
    }
    //ReadOnly attributes
    public class ReadOnlyAttribute : PropertyAttribute { }
    //Button attributes
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class InspectorButtonAttribute : PropertyAttribute
    {
        /// <summary>
        /// Holds the constructor's argument as given; nothing in the attribute itself calls the
        /// method.
        /// </summary>
        public readonly string MethodName;

        public InspectorButtonAttribute(string MethodName)
        {
            this.MethodName = MethodName;
        }
    }
    /// <summary>
    /// Serializable lets Unity save and edit lists of these points on components and assets.
    /// </summary>
    [System.Serializable]
    public class PathMovementElement
    {
        public Vector3 PathElementPosition;
        public float Delay;
    }
}
