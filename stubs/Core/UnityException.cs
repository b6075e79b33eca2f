// Stand-in for UnityEngine.UnityException (Unity engine): thrown by engine calls used wrongly.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
