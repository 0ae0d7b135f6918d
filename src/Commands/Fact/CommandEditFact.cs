/*
 * Edits one fact and is titled by its owner's name. Update picks the description from the member
 * that changed. Clearing a date, place or text the fact currently has turns the command into a
 * Delete with a removal description. Any other change gets an edit description carrying the new
 * value.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;
using TaldaTor.Shared.Interfaces;

#nullable enable

namespace FTM.Data.Commands.Fact
{
    public class CommandEditFact : CommandFactBase
    {
        internal CommandEditFact( IFact fact )
            : base( fact, CommandOperationType.Edit )
        {
            SetTitleByOwnerName();
        }

        /// <summary>
        /// The mask is matched as a single value, so anything other than exactly Date, Place or
        /// Text gets the generic "FE" description with no new value.
        /// </summary>
        public void Update( FactData? newData, FactMember mask )
        {
            switch (mask)
            {
                case FactMember.Date:
                    // For example, if the fact has a date and newData or its Date is null, the
                    // result is "FDD" and Delete. If the fact had no date either, the result is
                    // "FED" with a null value and the operation type is kept.
                    if (newData?.Date is null && this.Fact!.Date is not null)
                    {
                        CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("FDD", CommandCreatorHelper.ToFactTypeFunctionNode(Fact!)));
                        // No branch ever sets the type back to Edit, so once a Delete is chosen it
                        // stays even if a later Update takes an edit branch.
                        UpdateOperationType(CommandOperationType.Delete);
                    }
                    else
                    {
                        CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("FED", CommandCreatorHelper.ToFactTypeFunctionNode(Fact!), newData?.Date?.ToString()));
                    }

                    break;
                case FactMember.Place:
                    if (newData?.Place is null && Fact!.Place is not null)
                    {
                        CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("FDP", CommandCreatorHelper.ToFactTypeFunctionNode(Fact!)));
                        UpdateOperationType(CommandOperationType.Delete);
                    }
                    else
                    {
                        CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("FEP", CommandCreatorHelper.ToFactTypeFunctionNode(Fact!), newData?.Place?.ToString()));
                    }

                    break;
                case FactMember.Text:
                    // Text counts as cleared when it is null or empty. Going from "x" to "" is a
                    // delete, but going from "" to "" is an edit.
                    if (string.IsNullOrEmpty(newData?.Text?.Text) && !string.IsNullOrEmpty(Fact!.Text))
                    {
                        CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("FDT", CommandCreatorHelper.ToFactTypeFunctionNode(Fact!)));
                        UpdateOperationType(CommandOperationType.Delete);
                    }
                    else
                    {
                        CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("FET", CommandCreatorHelper.ToFactTypeFunctionNode(Fact!), newData?.Text?.Text));
                    }

                    break;
                default:
                    CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("FE", CommandCreatorHelper.ToFactTypeFunctionNode(Fact!)));
                    break;
            }
        }

        /// <summary>
        /// This applies the same rule as the Place case above. A null new place on a fact that has
        /// a place becomes a Delete, and otherwise the new place text goes into "FEP".
        /// </summary>
        public void Update( IPlaceName? placeName )
        {
            if (placeName is null && Fact!.Place is not null)
            {
                CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("FDP", CommandCreatorHelper.ToFactTypeFunctionNode(Fact!)));
                UpdateOperationType(CommandOperationType.Delete);
            }
            else
            {
                CommandCreatorHelper.SetDescription(this, CommandCreatorHelper.ToTemplateNode("FEP", CommandCreatorHelper.ToFactTypeFunctionNode(Fact!), placeName?.ToString()));
            }
        }
    }
}
