// Stand-in for UnityEngine.Animator and its types (Unity engine): parameters kept by hash, Play sets the current state,
// whose normalized time advances each frame. Controllers' states and transitions come from data in a later part.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash => Animator.StringToHash(name);
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        // Public for Resources' blank placeholders.
        public RuntimeAnimatorController() { }
        internal readonly List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float stateLength, stateSpeed, time;
        internal bool looping;

        public int fullPathHash => Animator.StringToHash("Base Layer." + stateName);
        public int shortNameHash => Animator.StringToHash(stateName);
        public int nameHash => fullPathHash;
        public int tagHash => 0;
        public float normalizedTime => stateLength > 0f ? time / stateLength : 0f;
        public float length => stateLength;
        public float speed => stateSpeed;
        public float speedMultiplier => 1f;
        public bool loop => looping;
        public bool IsName(string name) => name == stateName || name == "Base Layer." + stateName;
        public bool IsTag(string tag) => false;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        AnimatorStateInfo state = new AnimatorStateInfo { stateName = "", stateLength = 1f, stateSpeed = 1f };

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool applyRootMotion { get; set; }
        public AnimatorControllerParameter[] parameters => runtimeAnimatorController != null ? runtimeAnimatorController.parameters.ToArray() : new AnimatorControllerParameter[0];
        public int parameterCount => parameters.Length;

        // A CRC-32 of the name, as Unity's.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            return (int)~crc;
        }

        AnimatorControllerParameter Param(int id) => runtimeAnimatorController?.parameters.Find(p => p.nameHash == id);
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => floats[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => floats.TryGetValue(id, out float v) ? v : Param(id)?.defaultFloat ?? 0f;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => ints[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => ints.TryGetValue(id, out int v) ? v : Param(id)?.defaultInt ?? 0;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => bools.TryGetValue(id, out bool v) ? v : Param(id)?.defaultBool ?? false;
        public void SetTrigger(string name) => SetBool(name, true);
        public void SetTrigger(int id) => SetBool(id, true);
        public void ResetTrigger(string name) => SetBool(name, false);
        public void ResetTrigger(int id) => SetBool(id, false);

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            state.stateName = stateName.StartsWith("Base Layer.") ? stateName.Substring(11) : stateName;
            state.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * state.stateLength;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => state;
        public bool IsInTransition(int layerIndex) => false;
        public void Rebind()
        {
            floats.Clear(); ints.Clear(); bools.Clear();
            state.stateName = "";
            state.time = 0f;
        }

        public void Update(float deltaTime) => state.time += deltaTime * speed * state.stateSpeed;
        void Update() => Update(Time.deltaTime);

        void OnDisable()
        {
            if (!keepAnimatorControllerStateOnDisable) Rebind();
        }
    }
}
