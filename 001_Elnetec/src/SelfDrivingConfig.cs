namespace Elnetec
{
    /// <summary>
    /// Shared settings of the self-driving vehicles.
    /// </summary>
    [System.Serializable]
    public class SelfDrivingConfig
    {
        public float DistanceToShowChatBubble = 3f;
    }
}
