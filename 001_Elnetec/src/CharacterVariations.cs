/*
 * Lists inspector-set character variants, each pairing a material, a sound config prefab and a
 * scale that defaults to one.
 */
using UnityEngine;

namespace Elnetec
{
    public class CharacterVariations : MonoBehaviour
    {
        [System.Serializable]
        public class Config
        {
            public Material Material;
            public GameObject CharacterSoundConfigPrefab;
            public Vector3 Scale = Vector3.one;
        }

        public Config[] Variations;
    }
}
