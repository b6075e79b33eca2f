/*
 * Chooses the Text content for a language code from an inspector list, using the first entry whose
 * code RoughlyEquals it. Awake runs this with LanguageCode.Current.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec
{
    [System.Serializable]
    public class TextBasedOnLanguageCode
    {
        public string LanguageCode;
        [TextArea]
        public string Text;
    }

    public class ChangeTextBasedOnLanguageCode : MonoBehaviour
    {
        public TextBasedOnLanguageCode[] Texts;

        public void SetLanguageCode(string languageCode)
        {
            foreach (TextBasedOnLanguageCode candidateText in Texts)
            {
                if (candidateText.LanguageCode.RoughlyEquals(languageCode))
                {
                    // A matching entry with empty text keeps the current text but still ends the
                    // search, so later entries for the same code are never tried.
                    if (!candidateText.Text.IsEmpty())
                    {
                        GetComponent<Text>().text = candidateText.Text;
                    }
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
