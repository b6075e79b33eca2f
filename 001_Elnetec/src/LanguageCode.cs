using System.Globalization;

namespace Elnetec
{
    public static class LanguageCode
    {
        /// <summary>
        /// The two-letter code of the system's UI language, e.g. "de" or "en".
        /// </summary>
        public static string Current
        {
            get
            {
                return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            }
        }
    }
}
