namespace TorleLin.Visual
{
    /// <summary>
    /// An element of the application's screen, such as a <see cref="VisualPart"/>.
    /// </summary>
    public interface IApplicationElement
    {
        string Handle { get; }

        VisualPartMode Mode { get; }
    }
}
