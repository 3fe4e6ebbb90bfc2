// Stand-in for Unity's animation: Animator keeps its parameters and calls the state machine
// behaviours given to it (enter on start and on each trigger, update each frame); Animation plays a
// clip over its length in scaled time and sends the clip's events by name when their time passes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        public string name;
        public float length;

        public bool IsName(string stateName)
        {
            return name == stateName;
        }
    }

    public struct AnimatorClipInfo
    {
    }

    public class Animator : Behaviour
    {
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();
        AnimatorStateInfo m_state = new AnimatorStateInfo { name = "Entry", length = 1f };

        void Start()
        {
            Enter(m_state.name);
        }

        void Update()
        {
            foreach (StateMachineBehaviour b in behaviours)
            {
                b.OnStateUpdate(this, m_state, 0);
            }
        }

        void Enter(string state)
        {
            m_state.name = state;
            foreach (StateMachineBehaviour b in behaviours)
            {
                b.OnStateEnter(this, m_state, 0);
            }
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            // The state changes at once to one named after the trigger, with no controller or
            // transitions behind it, unlike Unity, where a trigger only takes effect through a
            // transition that consumes it.
            Enter(name);
        }

        public void SetBool(string name, bool value) { m_parameters[name] = value; }
        public void SetInteger(string name, int value) { m_parameters[name] = value; }
        public void SetFloat(string name, float value) { m_parameters[name] = value; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return m_state; }
        /// <summary>
        /// This always gives one empty entry, whatever is playing, where Unity lists the clips of
        /// the current state.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[1]; }
        public void SetTime(double time) { }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        public bool enabled;

        public string name
        {
            get { return clip.name; }
        }

        public float length
        {
            get { return clip.length; }
        }

        public float normalizedTime
        {
            get { return clip.length > 0f ? time / clip.length : 1f; }
            set { time = value * clip.length; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public List<AnimationClip> clips = new List<AnimationClip>();
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!m_states.TryGetValue(name, out state))
                {
                    AnimationClip found = clips.Find(c => c.name == name) ?? (clip != null && clip.name == name ? clip : null);
                    if (found == null)
                    {
                        return null;
                    }
                    state = new AnimationState { clip = found };
                    m_states[name] = state;
                }
                return state;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_states.Values)
                {
                    if (s.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string name)
        {
            AnimationState state = this[name];
            if (state == null)
            {
                return false;
            }
            if (!state.enabled)
            {
                state.time = state.speed < 0f ? state.length : 0f;
            }
            state.enabled = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in m_states.Values)
            {
                s.enabled = false;
            }
        }

        /// <summary>
        /// This does nothing here, where Unity applies the current state of the animations to the
        /// object at once.
        /// </summary>
        public void Sample() { }

        void Update()
        {
            foreach (AnimationState s in new List<AnimationState>(m_states.Values))
            {
                if (!s.enabled)
                {
                    continue;
                }
                float from = s.time;
                s.time += Time.deltaTime * s.speed;
                foreach (AnimationEvent e in s.clip.events)
                {
                    if (e.time > from && e.time <= s.time)
                    {
                        gameObject.SendMessage(e.functionName, e, SendMessageOptions.DontRequireReceiver);
                    }
                }
                if (s.time >= s.length || s.time < 0f)
                {
                    s.enabled = false;
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (AnimationClip c in clips)
            {
                AnimationState unused = this[c.name];
            }
            if (clip != null)
            {
                AnimationState unused = this[clip.name];
            }
            return new List<AnimationState>(m_states.Values).GetEnumerator();
        }
    }
}
