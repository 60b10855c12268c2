namespace CSCompanion
{
    /// <summary>
    /// Binding context of the web view page, which shows only its source.
    /// </summary>
    public class VMWebView : VMBase
    {
    }
}
