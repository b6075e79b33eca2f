/*
 * Builds a screen whose title and banner follow the system language. Each of the three codes is
 * paired, by index, with a title and a blank banner sprite, and the two language components hold
 * those pairs. The first entry is also set directly as the visible default.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>A title text and a banner image (pinned to the bottom-left corner) in the system's language.</summary>
    public static class LanguageScene
    {
        static readonly string[] Codes = { "en", "de", "fr" };
        /// <summary>
        /// Must keep the same length and order as Codes, because the loop reads both with one
        /// index.
        /// </summary>
        static readonly string[] Titles = { "Welcome to the town!", "Willkommen in der Stadt!", "Bienvenue en ville !" };

        public static void Build()
        {
            SceneKit.MainCamera();
            var canvas = SceneKit.ScreenCanvas("Language");
            canvas.gameObject.AddComponent<CanvasOnMainCamera>();
            var title = SceneKit.Ui("Title", canvas, 0, 200, 800, 120, false).gameObject.AddComponent<Text>();
            title.text = Titles[0];
            var texts = title.gameObject.AddComponent<ChangeTextBasedOnLanguageCode>();
            texts.Texts = new TextBasedOnLanguageCode[Codes.Length];

            var banner = SceneKit.Ui("Banner", canvas, 0, 0, 400, 100);
            // A zero pivot makes the banner's position refer to its bottom-left corner.
            banner.pivot = Vector2.zero;
            banner.gameObject.AddComponent<BannerPos>();
            var sprites = banner.gameObject.AddComponent<ChangeImageBasedOnLanguageCode>();
            sprites.Sprites = new SpriteBasedOnLanguageCode[Codes.Length];
            for (var i = 0; i < Codes.Length; i++)
            {
                texts.Texts[i] = new TextBasedOnLanguageCode { LanguageCode = Codes[i], Text = Titles[i] };
                // Each code gets its own blank 400 by 100 sprite, named after the code so the
                // three can be told apart.
                var sprite = SceneKit.Blank(400, 100);
                sprite.name = "banner_" + Codes[i];
                sprites.Sprites[i] = new SpriteBasedOnLanguageCode { LanguageCode = Codes[i], Sprite = sprite };
            }
            // The image starts with the first code's sprite, which matches the title text set
            // above.
            banner.GetComponent<Image>().sprite = sprites.Sprites[0].Sprite;
        }
    }
}
