namespace EsButton
{
    /// <summary>
    /// Three navigation filter values: Both, MouseAndKeyboard and Xmode.
    /// </summary>
    public enum ButtonNavigationFiler {Both, MouseAndKeyboard, Xmode }
}
