namespace TaldaTor.Shared
{
    /// <summary>
    /// Holds back kinship graph updates while a batch of changes runs: Commit applies them in
    /// order, Rollback drops them.
    /// </summary>
    public interface IKinshipManagerTransactionService
    {
        void BeginTransaction();

        void CommitTransaction();

        void RollbackTransaction();
    }
}

// src/Kinship imports this namespace; the kinship types live in FTM.Bridge and TaldaTor.Shared.
namespace TaldaTor.Shared.Model { }
