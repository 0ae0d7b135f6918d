namespace TaldaTor.Shared
{
    /// <summary>Name order: given names first ("John Smith") or family name first ("Smith, John").</summary>
    public enum NameFormat
    {
        Given,
        Surname,
    }
}
