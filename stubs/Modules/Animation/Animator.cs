// Stand-in for UnityEngine.Animator (Unity animation module): keeps parameters; its current state has always finished.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        string stateName;
        float animatorSpeed = 1f;
        RuntimeAnimatorController controller;

        public float speed
        {
            get { return animatorSpeed; }
            set { animatorSpeed = value; }
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { controller = value; }
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return ints.TryGetValue(name, out value) ? value : 0;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            this.stateName = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(stateName);
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            Animator other = source as Animator;
            if (other == null)
            {
                return;
            }
            triggers.Clear();
            triggers.UnionWith(other.triggers);
            bools.Clear();
            foreach (KeyValuePair<string, bool> pair in other.bools)
            {
                bools[pair.Key] = pair.Value;
            }
            floats.Clear();
            foreach (KeyValuePair<string, float> pair in other.floats)
            {
                floats[pair.Key] = pair.Value;
            }
            ints.Clear();
            foreach (KeyValuePair<string, int> pair in other.ints)
            {
                ints[pair.Key] = pair.Value;
            }
            stateName = other.stateName;
            animatorSpeed = other.animatorSpeed;
            controller = other.controller;
        }
    }

    // Stand-in for UnityEngine.RuntimeAnimatorController: an animator controller asset (no states are simulated).
    public class RuntimeAnimatorController : Object
    {
    }
}
