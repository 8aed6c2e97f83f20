namespace EasyStartPack.UniversalInputController
{
    /// <summary>
    /// Идентификатор тактовой точки события
    /// </summary>
    public enum HitPhases { Begin, Hold, End }
}
