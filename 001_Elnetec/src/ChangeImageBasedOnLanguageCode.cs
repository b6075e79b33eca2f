/*
 * Picks the Image sprite for a language code from an inspector list, applying the first entry
 * whose code RoughlyEquals the given one. Awake runs this with LanguageCode.Current.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec
{
    [System.Serializable]
    public class SpriteBasedOnLanguageCode
    {
        public string LanguageCode;
        public Sprite Sprite;
    }

    public class ChangeImageBasedOnLanguageCode : MonoBehaviour
    {
        public SpriteBasedOnLanguageCode[] Sprites;

        public void SetLanguageCode(string languageCode)
        {
            // If no entry matches, the current sprite is left as it is.
            foreach (SpriteBasedOnLanguageCode candidateSprite in Sprites)
            {
                if (candidateSprite.LanguageCode.RoughlyEquals(languageCode))
                {
                    GetComponent<Image>().sprite = candidateSprite.Sprite;
                    break;
                }
            }
        }

        void Awake()
        {
            SetLanguageCode(LanguageCode.Current);
        }
    }
}
