/*
 * Serves as the shared base for single-fact commands. It keeps the fact, and when the fact's owner
 * is a person or relationship it records the owner kind, the ID cast to int and an owner name used
 * for titles. Subclasses build their titles from that name after the base constructor runs. Update
 * rebinds to a new owner and then retitles.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

#nullable enable

namespace FTM.Data.Commands.Fact
{
    public abstract class CommandFactBase : CommandBoundary, IFactCommand
    {
        protected IFact? Fact { get; }

        protected string? OwnerName { get; private set; }

        protected CommandFactBase(IFact? fact, CommandOperationType commandType)
            : base(null, CommandManager.Current, CommandOwner.Person, null, commandType, true, false)
        {
            // With a null fact, Fact and OwnerName stay null and the person owner default with no
            // id is kept.
            if (fact is null)
            {
                return;
            }

            Fact = fact;
            // Owner data is filled in only when the fact is owned and that owner is a fact
            // container.
            if (fact is IOwned owned && owned.Owner is IFactContainer factOwner)
            {
                UpdateInternal(factOwner);
            }
        }

        public virtual void Update( IFactContainer factOwner )
        {
            UpdateInternal( factOwner );
            SetTitleByOwnerName();
        }

        protected void SetTitleByOwnerName() => CommandCreatorHelper.SetTitle(this, GenerateTitleByOwnerName());

        internal BaseNode GenerateTitleByOwnerName()
        {
            // With no owner name known, the title falls back to the generic "FT" template.
            return OwnerName is null ? CommandCreatorHelper.ToTemplateNode("FT") : CommandCreatorHelper.ToOwnerNode(OwnerName);
        }

        private void UpdateInternal( IFactContainer factOwner )
        {
            // A container that is neither a relationship nor a person changes nothing. The
            // relationship case is tested first, so an object that is both is treated as a
            // relationship.
            switch (factOwner)
            {
                case IRelationship relationship:
                    Update( relationship );
                    break;
                case IPerson person:
                    Update( person );
                    break;
            }
        }

        private void Update( IRelationship ownerRelationship )
        {
            Owner = CommandOwner.Relationship;
            OwnerId = (int)ownerRelationship.ID;
            OwnerName = ownerRelationship.ToString();
        }

        private void Update( IPerson person )
        {
            if (person is null)
            {
                return;
            }

            Owner = CommandOwner.Person;
            OwnerId = (int)person.ID;
            OwnerName = person.ToString();
        }
    }
}
