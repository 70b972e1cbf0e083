namespace AndroidCommon.DuOS
{
    /// <summary>
    /// Integrity level a process is started at (DuOSUtility.CreateProcess).
    /// </summary>
    public enum ProcessPermissions
    {
        Low,
        Medium,
        High
    }
}
