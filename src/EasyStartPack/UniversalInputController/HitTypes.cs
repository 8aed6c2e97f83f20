namespace EasyStartPack.UniversalInputController
{
    /// <summary>
    /// Перечень устройств ввода, по которым следует отслеживать пользовательский ввод.
    /// </summary>
    public enum HitTypes : byte
    {
        /// <summary>
        /// The underlying type is byte, so any new member must fit 0 to 255; Touch already takes
        /// 255.
        /// </summary>
        MouseLeft = 0, MouseRight = 1, MouseMiddle = 2, MouseLocked = 3,
        MouseScrollWheel = 100,
        Touch = 255
    }
}
