namespace PoolPartyPanic.Assets.Scripts.Sounds
{
    /// <summary>
    /// How a clip is chosen from an event's list of clips
    /// </summary>
    public enum EventAudioType
    {
        /// <summary>
        /// Stored by integer value in AnimationEventInfo, so add new members at the end.
        /// </summary>
        SingleAudioclip,
        PlayInOrder,
        PlayRandom
    }
}
