using FTM.Bridge;
using MyFamily.Shared;
using MyFamily.Shared.Interfaces;
using MyFamily.Shared.Model;

namespace FTM.Data.Kinship {
    /// <summary>
    /// Declares no members, so no behaviour here is relied on.
    /// </summary>
    public class ConsanguinealCalculator {
    }
}
