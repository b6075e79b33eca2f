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

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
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
        }
    }
}
