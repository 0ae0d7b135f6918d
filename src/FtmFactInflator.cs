/*
 * Turns a database fact record into an IFact, returning null when the record or the managers
 * provider is missing. With no person record every fact becomes a plain FtmFact. With a person
 * record, the Name, Sex, Birth, Death and Marriage types get their FtmPerson wrappers, and any
 * other type falls back to FtmFact.
 */
namespace FTM.Data
{
  using DB;
  using TaldaTor.Shared;
  using TaldaTor.Shared.Interfaces;

  internal static class FtmFactInflator
  {
    internal static IFact InflateDbFact(IManagersProvider managersProvider, IDbFact dbFact, IDbPerson dbPerson = null)
    {
      if (dbFact == null || managersProvider == null)
      {
        return null;
      }

      if (dbPerson == null)
      {
        return new FtmFact(managersProvider, dbFact);
      }

      switch (dbFact.FactTypeId)
      {
        case CoreFactTypeId.Name:
          return new FtmPerson.NameFact(managersProvider, dbPerson, dbFact);
        case CoreFactTypeId.Sex:
          return new FtmPerson.SexFact(managersProvider, dbPerson, dbFact);
        case CoreFactTypeId.Birth:
          return new FtmPerson.BirthFact(managersProvider, dbPerson, dbFact);
        case CoreFactTypeId.Death:
          return new FtmPerson.DeathFact(managersProvider, dbPerson, dbFact);
        case CoreFactTypeId.Marriage:
          return new FtmPerson.MarriageFact(managersProvider, dbPerson, dbFact);
        default:
          return new FtmFact(managersProvider, dbFact);
      }
    }
  }
}
