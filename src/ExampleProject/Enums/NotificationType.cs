namespace ExampleProject.Enums
{
    /// <summary>
    /// Kind of open api for notifications .
    /// is not used!
    /// is not implemented
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// Null is zero, so the default value means no notification.
        /// </summary>
        Null,
        CenterJump,
        FromLeft
    }
}
