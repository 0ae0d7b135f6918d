/*
 * Disposable command with Update overloads for fact data, a person or a relationship.
 */
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Commands.Fact
{
    public interface ICreateFactCommand : System.IDisposable
    {
        void Update(FactData data);
        void Update(IPerson p);
        void Update(IRelationship r);
    }
}
