namespace PoolPartyPanic.Assets.Scripts.Guest.State
{
    /// <summary>
    /// Runs one <see cref="IGuestState"/> of a guest at a time
    /// </summary>
    public interface IGuestStateController
    {
        IGuestState CurrentState { get; }

        IGuestState OverrideCurrentState(IGuestState newState);

        void StateFinished(IGuestState callerState, IGuestState preferredNextState = null);
    }
}
