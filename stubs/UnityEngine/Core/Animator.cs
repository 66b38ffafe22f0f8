// Stand-in for UnityEngine.Animator, AnimatorStateInfo and StateMachineBehaviour: named states with a clock, events and parameters, no clips.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        [Serializable]
        internal sealed class StateEvent { public string state, method; public float time; public int intArg; }
        [Serializable]
        internal sealed class StateBehaviour { public string state; public StateMachineBehaviour behaviour; }

        // Host configuration (kept by Instantiate).
        /// <summary>State entered whenever the animator becomes enabled in an active object (none: keep the current one).</summary>
        public string defaultState;
        readonly List<StateEvent> events = new List<StateEvent>();
        readonly List<StateBehaviour> behaviours = new List<StateBehaviour>();

        [NonSerialized] string current;
        [NonSerialized] float stateTime, firedUpTo;
        [NonSerialized] int entries;
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;

        public void AddEvent(string state, float time, string method, int intArg = 0) =>
            events.Add(new StateEvent { state = state, time = time, method = method, intArg = intArg });
        public void AddBehaviour(string state, StateMachineBehaviour behaviour) =>
            behaviours.Add(new StateBehaviour { state = state, behaviour = behaviour });

        /// <summary>
        /// Makes the state current from its start (exit/enter callbacks of StateMachineBehaviours); with no
        /// time given, a state already playing is left alone.
        /// </summary>
        public void Play(string stateName) => Play(stateName, -1);
        public void Play(string stateName, int layer, float normalizedTime = float.NegativeInfinity)
        {
            string state = stateName.StartsWith("Base Layer.") ? stateName.Substring(11) : stateName;
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (state == current) return;
                normalizedTime = 0;
            }
            bool live = !gameObject.isAsset && isActiveAndEnabled;
            if (current != null && live) Notify(current, false);
            current = state;
            stateTime = normalizedTime;
            firedUpTo = normalizedTime > 0 ? normalizedTime : -1f;
            entries++;
            if (live) Notify(current, true);
        }

        void Notify(string state, bool enter)
        {
            var info = Info(state);
            foreach (var b in behaviours.Where(b => b.state == state && b.behaviour != null).ToList())
                Engine.Guard(() => { if (enter) b.behaviour.OnStateEnter(this, info, 0); else b.behaviour.OnStateExit(this, info, 0); return null; });
        }

        AnimatorStateInfo Info(string state) => new AnimatorStateInfo(state);
        /// <summary>
        /// The layer index is ignored, as this stub has one layer; Unity reports the state of the
        /// requested layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info(current ?? "");

        /// <summary>Advances the state clock and sends the events it passes to the object (SendMessage).</summary>
        internal void Advance(float dt)
        {
            if (current == null) return;
            int entry = entries;
            stateTime += dt * speed;
            foreach (var e in events.Where(e => e.state == current && e.time > firedUpTo && e.time <= stateTime).OrderBy(e => e.time).ToList())
            {
                if (entries != entry || destroyed) return;
                firedUpTo = e.time;
                gameObject.Message(e.method, e.intArg);
            }
            if (entries == entry) firedUpTo = Math.Max(firedUpTo, stateTime);
        }

        internal override void EngineEnabled() { if (defaultState != null) Play(defaultState, -1, 0f); }

        /// <summary>
        /// A parameter is created on first set and never warned about here; Unity only sets
        /// parameters its controller defines and warns for others.
        /// </summary>
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        /// <summary>
        /// The trigger stays true until overwritten here; in Unity a transition that consumes a
        /// trigger resets it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
    }

    public struct AnimatorStateInfo
    {
        readonly string m_Name;
        internal AnimatorStateInfo(string name) { m_Name = name; }
        public bool IsName(string name) => name == m_Name || name == "Base Layer." + m_Name;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
