namespace FTM.Bridge
{
    /// <summary>A person's sex as the bridge to the tree engine names it.</summary>
    public enum PersonSex
    {
        Undetermined = 0,
        Male = 1,
        Female = 2
    }
}
