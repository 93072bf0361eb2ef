// Stand-in for UnityEngine.Animator and StateMachineBehaviour: one layer of named states that the host gives it (no clips play);
// Play switches the current state and tells the attached behaviours, and the host can put it in a transition.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Animations;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(string name)
        {
            shortNameHash = Animator.StringToHash(name);
        }

        public int shortNameHash { get; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        [SerializeField] string[] m_States = new string[0];
        string _current, _next;

        // Host-facing: the states of layer 0 (set by a prefab document or the host); the first is the default state.
        public string[] States { get => m_States; set => m_States = value; }

        // Host-facing: the behaviours told of every state change, as if attached to each state.
        public List<StateMachineBehaviour> Behaviours = new List<StateMachineBehaviour>();

        string Current => _current ?? m_States.FirstOrDefault();

        public static int StringToHash(string name) => Crc32.Hash(name);

        public bool HasState(int layerIndex, int stateID) => Find(stateID) != null;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);

        // A state not given is not played, as in Unity; Play ends any transition.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var state = Find(stateNameHash);
            if (state == null)
            {
                Debug.LogWarning($"Animator on {name} has no state with hash {stateNameHash}");
                return;
            }
            _next = null;
            Enter(state);
        }

        // Host-facing: makes from the current state (unless null) and puts the animator in a transition to `to` (null ends it).
        public void SetTransition(string from, string to)
        {
            if (from != null) Enter(from);
            _next = to;
        }

        public bool IsInTransition(int layerIndex) => _next != null;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Current == null ? default : new AnimatorStateInfo(Current);

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => _next == null ? default : new AnimatorStateInfo(_next);

        string Find(int hash) => m_States.FirstOrDefault(s => StringToHash(s) == hash);

        void Enter(string state)
        {
            var old = Current;
            if (state == old) return;
            _current = state;
            var behaviours = Behaviours.ToArray();
            if (old != null)
            {
                foreach (var behaviour in behaviours) behaviour.OnStateExit(this, new AnimatorStateInfo(old), 0);
            }
            foreach (var behaviour in behaviours) behaviour.OnStateEnter(this, new AnimatorStateInfo(state), 0);
        }
    }
}

// FloorSlot.cs has `using UnityEngine.Animations;`, so the namespace must exist; it holds the hash the Animator uses.
namespace UnityEngine.Animations
{
    // CRC-32 of the UTF-8 bytes: the same hash in every run.
    internal static class Crc32
    {
        public static int Hash(string s)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(s ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            return (int)~crc;
        }
    }
}
