/*
 * Abstract base for fact command boundaries that, given a fact, retargets the command owner to the
 * fact's person or relationship container and remembers that container's display name. The
 * constructor sets only the owner fields, while the public Update also rewrites the title from the
 * stored name, falling back to the FT template when no name was found.
 */
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;
using FTM.Data.Commands.CommandCreators;

namespace FTM.Data.Commands.Fact 
{
    using FTM.Data.CommandDescription.Nodes;

    public abstract class CommandFactBase : CommandBoundary, IFactCommand
    {
        protected IFact Fact { get; }
        protected string OwnerName { get; private set; }

        protected CommandFactBase(IFact fact, CommandOperationType commandType) 
            : base(null, CommandManager.Current, CommandOwner.Fact, null, commandType, true)
        {
            // A null fact leaves Fact null and keeps the fact owner with no id that was passed to
            // the base.
            if (fact == null)
            {
                return;
            }

            Fact = fact;

            if ((fact as IOwned)?.Owner is IFactContainer owner)
            {
                UpdateInternal(owner);
            }
        }

        public virtual void Update(IFactContainer factOwner)
        {
            UpdateInternal(factOwner);

            SetTitleByOwnerName();
        }

        protected void SetTitleByOwnerName()
        {
            CommandCreatorHelper.SetTitle(this, GenerateTitleByOwnerName());
        }

        internal BaseNode GenerateTitleByOwnerName()
        {
            return OwnerName != null ? OwnerName.ToOwnerNode() : "FT".ToTemplateNode();
        }

        private void UpdateInternal(IFactContainer factOwner)
        {
            // Relationship is tested before person, so a container implementing both is treated as
            // a relationship; any other container changes nothing and keeps the previous
            // OwnerName.
            if (factOwner is IRelationship ownerRelationship)
            {
                Update(ownerRelationship);
                return;
            }

            if (factOwner is IPerson person)
            {
                Update(person);
                return;
            }
        }

        private void Update(IRelationship ownerRelationship)
        {
            Owner = CommandOwner.ParentPerson;
            OwnerId = ownerRelationship.ID;
            OwnerName = ownerRelationship.ToString();
        }
        
        private void Update(IPerson person)
        {
            if (person == null)
            {
                return;
            }

            Owner = CommandOwner.Person;
            OwnerId = person.ID;
            OwnerName = person.ToString();
        }

    }
}
