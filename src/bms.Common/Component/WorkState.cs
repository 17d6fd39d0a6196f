namespace bms.Common.Component
{
    /// <summary>
    /// State of one installer step: Waiting or InProgress before it runs, Running while it runs,
    /// then Finished_SUCCESS, or Warning when it failed.
    /// </summary>
    public enum WorkState
    {
        Waiting,
        InProgress,
        Running,
        Finished_SUCCESS,
        Warning
    }
}
