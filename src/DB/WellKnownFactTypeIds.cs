using TaldaTor.Shared.Interfaces;

namespace FTM.Data.DB
{
    /// <summary>Record ids of the built-in fact types, as the fact records store them.</summary>
    public enum WellKnownFactTypeIds
    {
        Name = CoreFactTypeId.Name,
        Birth = CoreFactTypeId.Birth,
        Death = CoreFactTypeId.Death,
        Marriage = CoreFactTypeId.Marriage,
        Sex = CoreFactTypeId.Sex,
    }
}
