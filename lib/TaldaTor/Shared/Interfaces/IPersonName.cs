namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A person's name in parts; Text is the stored form ("Given /Family/ Suffix").</summary>
    public interface IPersonName : IText
    {
        string GivenName { get; }
        string FamilyName { get; }
        string NameSuffix { get; }
        /// <summary>"Family, Given Suffix".</summary>
        string FullNameReversed { get; }
    }
}
