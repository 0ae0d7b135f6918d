/*
 * Disposable fact-creation command that can be updated with fact data, with a person or with a
 * relationship.
 */
namespace FTM.Data.Commands.Fact
{
    using System;

    using TaldaTor.Shared.Interfaces;

    public interface ICreateFactCommand : IDisposable
    {
        void Update(FactData data);

        void Update(IPerson p);

        void Update(IRelationship r);
    }
}
