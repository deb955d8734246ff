/*
 * A way of steering the game from input. InputSchemeSwitcher enables the one scheme in use and
 * disables the others.
 */
using UnityEngine;

namespace Core.Input
{
    public abstract class InputScheme : MonoBehaviour
    {
        /// <summary>
        /// Whether this scheme fits the device the game runs on.
        /// </summary>
        public abstract bool shouldActivate { get; }

        public virtual void Activate()
        {
            enabled = true;
        }

        public virtual void Deactivate()
        {
            enabled = false;
        }
    }
}
