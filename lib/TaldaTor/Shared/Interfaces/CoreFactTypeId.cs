namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Record ids of the built-in fact types (the numbers FactTypeID's well-known ids use).</summary>
    public static class CoreFactTypeId
    {
        public const int Name = 1;
        public const int Birth = 2;
        public const int Death = 3;
        public const int Marriage = 4;
        public const int Email = 40;
        public const int Phone = 41;
        public const int FamilySearchID = 42;
        public const int AlsoKnownAs = 46;
        public const int Nickname = 47;
        public const int Sex = 48;
    }
}
