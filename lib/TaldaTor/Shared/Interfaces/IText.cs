namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object with a free text (a fact's description).</summary>
    public interface IText
    {
        string Text { get; set; }
    }
}
