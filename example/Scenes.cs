using System;
using System.Collections.Generic;

namespace Elnetec.Example
{
    /// <summary>Every scene the host can load, by the name the game loads it with.</summary>
    public static class Scenes
    {
        public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>
        {
            { "planting", PlantingScene.Build },
            { "leafraking", LeafRakingScene.Build },
            { "mailsorting", MailSortingScene.Build },
        };
    }
}
