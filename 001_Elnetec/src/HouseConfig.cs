using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// Represents an object a player can place in the game world.
    /// </summary>
    public class HouseConfig : LotContentConfig
    {
        /// <summary>
        /// Handed to the assembly and painting minigames as the object being built.
        /// </summary>
        public GameObject AssembledObjectPrefab;
    }
}
