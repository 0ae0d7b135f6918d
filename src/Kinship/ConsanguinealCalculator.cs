/*
 * Declares the ConsanguinealCalculator type, which has no members or behaviour.
 */
using FTM.Bridge;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using TaldaTor.Shared.Model;

namespace FTM.Data.Kinship {
    public class ConsanguinealCalculator {
    }
}
