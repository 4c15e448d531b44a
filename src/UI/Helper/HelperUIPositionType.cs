namespace UI.Helper
{
    /// <summary>
    /// Where on the screen the helper shows its message box.
    /// </summary>
    public enum HelperUIPositionType
    {
        Top,
        Center,
        Bottom
    }
}
