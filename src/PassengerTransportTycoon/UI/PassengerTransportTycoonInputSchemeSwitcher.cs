/*
 * After the base Awake, deactivates the current input scheme whenever no InputController singleton
 * exists.
 */
using Core.Input;
using Core.Utilities;

namespace PassengerTransportTycoon.UI
{
    public class PassengerTransportTycoonInputSchemeSwitcher : InputSchemeSwitcher
    {
        protected override void Awake()
        {
            base.Awake();
            if (!Singleton<InputController>.instanceExists)
                m_CurrentScheme.Deactivate();
        }
    }
}
