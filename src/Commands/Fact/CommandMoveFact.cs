/*
 * Moves a fact to another container. The title starts as the current owner's name. Update
 * describes the fact type, old owner and new owner, then lets the base rebind and retitle to the
 * new owner.
 */
using System;

using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

#nullable enable

namespace FTM.Data.Commands.Fact
{
    public class CommandMoveFact : CommandFactBase
    {
        internal CommandMoveFact( IFact fact )
            : base( fact, CommandOperationType.Edit )
        {
            CommandCreatorHelper.SetTitle(this, OwnerName);
        }

        public override void Update( IFactContainer newOwner )
        {
            if (newOwner is null)
            {
                return;
            }
            IFact fact = Fact!;
            // This must run before base.Update, which replaces OwnerName with the new owner's
            // name.
            CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("FM", CommandCreatorHelper.ToFunctionNode(Function.LocalizedFactType, fact.Type.Label), OwnerName, newOwner.ToString()));
            base.Update( newOwner );
        }
    }
}
