// Stand-in for UnityEngine.Animator (Unity animation module): keeps no parameters; its current state has always finished.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        string stateName;

        /// <summary>
        /// The arguments are ignored, so triggers and bools never drive transitions, unlike Unity.
        /// </summary>
        public void SetTrigger(string name)
        {
        }

        public void SetBool(string name, bool value)
        {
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
            stateName = other.stateName;
        }
    }
}
