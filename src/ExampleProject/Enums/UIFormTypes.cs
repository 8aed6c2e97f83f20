
namespace ExampleProject.Enums
{
    /// <summary>
    /// Implicit values 0 to 3; Screen is the default value.
    /// </summary>
    public enum UIFormTypes
    {
        Screen,
        Popup,

        VR_HUD,

        /// <summary>
        /// currently not used in es3.0 TPS
        /// </summary>
        UiWithInteractiveObjects,

        /// <summary>
        /// Opening one closes the open popups and the other forms of this type.
        /// </summary>
        OnlyGraphicRaycastIsActive
    }
}
