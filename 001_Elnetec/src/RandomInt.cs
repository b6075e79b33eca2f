using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// A range edited in the inspector; Random() picks a whole number in it, both ends included.
    /// </summary>
    [System.Serializable]
    public class RandomInt
    {
        public int Min;
        public int Max;

        public RandomInt(int min, int max)
        {
            Min = min;
            Max = max;
        }

        public int Random()
        {
            // The int overload of Random.Range excludes its upper bound.
            return UnityEngine.Random.Range(Min, Max + 1);
        }
    }
}
