// Stand-in for UnityEngine.AnimatorStateInfo (Unity animation module): a state that has always finished playing.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string stateName;

        internal AnimatorStateInfo(string stateName)
        {
            this.stateName = stateName;
        }

        public float normalizedTime
        {
            get { return 1f; }
        }

        // Accepts the plain state name or its "Layer.State" full path form.
        public bool IsName(string name)
        {
            if (stateName == null || name == null)
            {
                return false;
            }
            return name == stateName || name.EndsWith("." + stateName, System.StringComparison.Ordinal);
        }
    }
}
