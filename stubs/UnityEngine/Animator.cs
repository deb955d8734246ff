// Stands in for the Unity engine: Animator (parameters and a recorded state), AnimatorStateInfo and the animation assets.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        string m_State = "";
        string m_NextState;
        float m_NextStateTime;

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }

        // A parameter that was never set reads false.
        public bool GetBool(string name)
        {
            return m_Bools.TryGetValue(name, out bool value) && value;
        }

        // A change may move the state, as the controller's table says.
        public void SetBool(string name, bool value)
        {
            bool old = GetBool(name);
            m_Bools[name] = value;
            if (old == value || !(m_Controller is AnimatorStates states))
                return;
            if (states.Find(name, value, out string state, out float seconds))
            {
                m_NextState = state;
                m_NextStateTime = Time.time + seconds;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_NextState != null && Time.time >= m_NextStateTime)
            {
                m_State = m_NextState;
                m_NextState = null;
            }
            return new AnimatorStateInfo { m_Name = m_State };
        }

        // As in Unity, an animator that goes inactive starts again from its first state.
        internal override void StandInDisable()
        {
            m_State = "";
            m_NextState = null;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;

        // The state's name, or its name under the base layer.
        public bool IsName(string name)
        {
            return !string.IsNullOrEmpty(m_Name) && (name == m_Name || name == "Base Layer." + m_Name);
        }
    }

    public class RuntimeAnimatorController : Object
    {
        protected RuntimeAnimatorController() { }
    }

    public class Avatar : Object
    {
    }

    public class AnimationClip : Object
    {
    }
}

namespace UnityEngine.StandIn
{
    // A controller given by the example: which state a bool parameter leads to, and after how long.
    public sealed class AnimatorStates : RuntimeAnimatorController
    {
        readonly List<(string parameter, bool value, string state, float seconds)> m_Transitions = new List<(string, bool, string, float)>();

        public AnimatorStates When(string parameter, bool value, string state, float seconds = 0f)
        {
            m_Transitions.Add((parameter, value, state, seconds));
            return this;
        }

        internal bool Find(string parameter, bool value, out string state, out float seconds)
        {
            foreach (var transition in m_Transitions)
            {
                if (transition.parameter == parameter && transition.value == value)
                {
                    state = transition.state;
                    seconds = transition.seconds;
                    return true;
                }
            }
            state = null;
            seconds = 0f;
            return false;
        }
    }
}
