/*
 * Counts this passenger in GameManager.personCount while it is enabled; the m_Enabled flag makes
 * repeated OnEnable or OnDisable calls change the count only once each, and the constructor stores
 * neither argument.
 */
using Core.Utilities;
using UnityEngine;

namespace PassengerTransportTycoon.Objects
{
    /// <summary>
    /// 乘客: 在场的乘客数记在 GameManager.personCount
    /// </summary>
    public class Passenger
    {
        bool m_Enabled;

        public Passenger(GameObject go, PassengerProp prop)
        {
        }

        public void OnEnable()
        {
            if (!m_Enabled)
            {
                m_Enabled = true;
                GameManager.instance.personCount++;
            }
        }

        public void OnDisable()
        {
            if (m_Enabled)
            {
                m_Enabled = false;
                GameManager.instance.personCount--;
            }
        }
    }
}
