// Stand-in for the Unity engine: Animator with a simple state list built by the host, and StateMachineBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        /// <summary>
        /// Matches only the bare name and the path under a layer named Base Layer. Unity compares
        /// with the state's full path on whatever layer holds it.
        /// </summary>
        public bool IsName(string n) => name != null && (n == name || n == "Base Layer." + name);
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>Stand-in only: one state of the controller asset, built by the host with Animator.AddState.</summary>
    public class AnimatorState
    {
        public string name, trigger, boolName, next;
        public float length;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        internal readonly List<(float time, string fn)> events = new List<(float, string)>();

        public AnimatorState AddEvent(float time, string functionName)
        {
            events.Add((time, functionName));
            events.Sort((a, b) => a.time.CompareTo(b.time));
            return this;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public List<AnimatorState> states = new List<AnimatorState>();
        [NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] AnimatorState cur;
        [NonSerialized] float time;
        [NonSerialized] int fired;


        public AnimatorState AddState(string name, float length, string trigger = null, string boolName = null, params StateMachineBehaviour[] behaviours)
        {
            var s = new AnimatorState { name = name, length = length, trigger = trigger, boolName = boolName };
            s.behaviours.AddRange(behaviours);
            states.Add(s);
            return s;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (live) CheckTriggers();
        }
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            if (!live) return;
            if (value && cur?.boolName != name)
            {
                var s = states.Find(x => x.boolName == name);
                if (s != null) Enter(s);
            }
            else if (!value && cur != null && cur.boolName == name) Leave();
        }
        public void SetFloat(string name, float value) => floats[name] = value;
        /// <summary>
        /// The damping is ignored and the value is set at once. Unity moves the parameter towards
        /// it over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => floats[name] = value;
        public void SetInteger(string name, int value) => ints[name] = value;

        /// <summary>
        /// The layer index is ignored. A Unity Animator always has a current state, starting in its
        /// default one. Here none is current until a trigger or a true bool enters one, and until
        /// then the info has no name, zero length and zero normalizedTime.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info(cur);

        AnimatorStateInfo Info(AnimatorState s) => new AnimatorStateInfo
        {
            name = s?.name,
            length = s?.length ?? 0f,
            normalizedTime = s != null && s.length > 0 ? time / s.length : 0f,
        };

        void CheckTriggers()
        {
            foreach (var s in states)
                if (s.trigger != null && triggers.Remove(s.trigger))
                {
                    Enter(s);
                    return;
                }
        }

        /// <summary>
        /// States switch at once, with no blend, and the old state's OnStateExit runs before the
        /// new one's OnStateEnter. In a Unity transition, the new state's OnStateEnter comes first
        /// and the old state's OnStateExit comes when the transition ends.
        /// </summary>
        void Enter(AnimatorState s)
        {
            if (cur != null) Exit();
            cur = s;
            time = 0f;
            fired = 0;
            foreach (var b in s.behaviours.ToArray())
            {
                try { b.OnStateEnter(this, Info(s), 0); }
                catch (Exception e) { Debug.LogException(e); }
                if (cur != s) return;
            }
        }

        void Exit()
        {
            var s = cur;
            var info = Info(s);
            cur = null;
            foreach (var b in s.behaviours.ToArray())
            {
                try { b.OnStateExit(this, info, 0); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        void Leave()
        {
            var s = cur;
            Exit();
            if (cur == null && s.next != null)
            {
                var n = states.Find(x => x.name == s.next);
                if (n != null) Enter(n);
            }
        }

        internal override void Tick()
        {
            CheckTriggers();
            if (cur == null)
            {
                var s = states.Find(x => x.boolName != null && GetBool(x.boolName));
                if (s != null) Enter(s);
            }
            var st = cur;
            if (st == null) return;
            time += Time.deltaTime * speed;
            while (fired < st.events.Count && st.events[fired].time <= time)
            {
                gameObject.SendMessage(st.events[fired++].fn);
                if (cur != st) return;
            }
            foreach (var b in st.behaviours.ToArray())
            {
                try { b.OnStateUpdate(this, Info(st), 0); }
                catch (Exception e) { Debug.LogException(e); }
                if (cur != st) return;
            }
            if (st.boolName != null && st.length <= 0) return;
            if (time >= st.length) Leave();
        }
    }
}
