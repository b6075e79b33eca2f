using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// A range edited in the inspector; Random() picks a value in it, both ends included.
    /// </summary>
    [System.Serializable]
    public class RandomFloat
    {
        public float Min;
        public float Max;

        public RandomFloat(float min, float max)
        {
            Min = min;
            Max = max;
        }

        public float Random()
        {
            return UnityEngine.Random.Range(Min, Max);
        }
    }
}
