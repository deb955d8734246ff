/*
 * Picks the input scheme in use on Awake: the first of m_SchemeList whose shouldActivate is true.
 * That scheme is activated and every other one deactivated.
 */
using UnityEngine;

namespace Core.Input
{
    public class InputSchemeSwitcher : MonoBehaviour
    {
        [SerializeField]
        protected InputScheme[] m_SchemeList;

        protected InputScheme m_CurrentScheme;

        protected virtual void Awake()
        {
            foreach (var scheme in m_SchemeList)
            {
                if (m_CurrentScheme == null && scheme.shouldActivate)
                {
                    m_CurrentScheme = scheme;
                    scheme.Activate();
                }
                else
                {
                    scheme.Deactivate();
                }
            }
        }
    }
}
