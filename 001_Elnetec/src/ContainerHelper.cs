/*
 * Defines a MonoBehaviour with no members of its own.
 */
using UnityEngine;

namespace Elnetec
{
    public class ContainerHelper : MonoBehaviour
    {
    }
}
