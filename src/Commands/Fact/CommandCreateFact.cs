/*
 * Adds a new fact, starting as person-owned with no owner id. The description names the fact's
 * type label. The Update overloads later refill the description, or retarget the owner to a person
 * or relationship and title the command with that owner's text. Both constructors log the same
 * information trace event.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;
using FTM.Shared.Utils;

using TaldaTor.Shared.Interfaces;

using System;
using System.Diagnostics;

#nullable enable

namespace FTM.Data.Commands.Fact
{
    public class CommandCreateFact : CommandBoundary, ICreateFactCommand
    {
        internal CommandCreateFact( FactData data )
            : base( null, CommandManager.Current, CommandOwner.Person, null, CommandOperationType.Add, true, false )
        {
            CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("FC", CommandCreatorHelper.ToFunctionNode(Function.LocalizedFactType, data.Type.Label)));
            InstrumentationTracer.TraceEvent( TraceEventType.Information, 1, "People.AddFact", null);
        }

        /// <summary>
        /// This form leaves the description unset until Update(FactData) supplies the fact type.
        /// </summary>
        internal CommandCreateFact()
            : base( null, CommandManager.Current, CommandOwner.Person, null, CommandOperationType.Add, true, false )
        {
            InstrumentationTracer.TraceEvent( TraceEventType.Information, 1, "People.AddFact", null);
        }

        public void Update( FactData data )
        {
            // Null data leaves the current description as it is.
            if (data is null)
            {
                return;
            }
            CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("FC", CommandCreatorHelper.ToFunctionNode(Function.LocalizedFactType, data.Type.Label)));
        }

        /// <summary>
        /// Switches ownership to the relationship, casting its ID to int, and titles the command
        /// with the relationship's text; null is ignored.
        /// </summary>
        public void Update( IRelationship relationship )
        {
            if (relationship is null)
            {
                return;
            }

            Owner = CommandOwner.Relationship;
            OwnerId = (int)relationship.ID;
            CommandCreatorHelper.SetTitle( this, relationship.ToString() );
        }

        /// <summary>
        /// Works like the relationship overload but sets a person owner; a null person changes
        /// nothing.
        /// </summary>
        public void Update( IPerson person )
        {
            if (person is null)
            {
                return;
            }

            Owner = CommandOwner.Person;
            OwnerId = (int)person.ID;
            CommandCreatorHelper.SetTitle( this, person.ToString() );
        }
    }
}
