using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// Groups the lot content configs below it; a lot takes the types named in its AllowedTypes.
    /// </summary>
    public class LotContentType : MonoBehaviour
    {
        public string Name;
    }
}
