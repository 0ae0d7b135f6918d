// DataManager imports this namespace; the managers live in FTM.Data.NextDB.Managers.
namespace FTM.Data.NextDB.Objects.Managers { }
