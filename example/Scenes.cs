/*
 * Maps each scene name to the builder that creates its objects. Host registers every entry with
 * the engine, and Program accepts only these keys on its command line. The default comparer is
 * case-sensitive, so "main" does not match "Main".
 */
using System;
using System.Collections.Generic;

namespace Elnetec.Example
{
    /// <summary>Every scene the host can load, by the name the game loads it with.</summary>
    public static class Scenes
    {
        /// <summary>
        /// "MainDebug" reuses MainScene through a second builder method. A repeated key would make
        /// this initializer throw when the class is first used.
        /// </summary>
        public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>
        {
            { "planting", PlantingScene.Build },
            { "assembly", AssemblyScene.Build },
            { "hospital", HospitalScene.Build },
            { "baking", BakingScene.Build },
            { "carcharging", CarChargingScene.Build },
            { "firefighting", FireFightingScene.Build },
            { "painting", PaintingScene.Build },
            { "school", SchoolScene.Build },
            { "berrypicking", BerryPickingScene.Build },
            { "fruitpicking", FruitPickingScene.Build },
            { "crossingpainting", CrossingPaintingScene.Build },
            { "groceryshopping", GroceryShoppingScene.Build },
            { "roomfixing", RoomFixingScene.Build },
            { "roadbuilding", RoadBuildingScene.Build },
            { "windowcleaning", WindowCleaningScene.Build },
            { "leafraking", LeafRakingScene.Build },
            { "mailsorting", MailSortingScene.Build },
            { "IAPTest", IAPTestScene.Build },
            { "Splash", SplashScene.Build },
            { "Intro", IntroScene.Build },
            { "Language", LanguageScene.Build },
            { "SoundTest", SoundTestScene.Build },
            { "Main", MainScene.Build },
            { "MainDebug", MainScene.BuildDebug },
        };
    }
}
