/*
 * Builds history descriptions for adding, deleting and editing facts. Each override returns a
 * title node naming the fact's owner and a description made of TNode entries. Each entry has a
 * short code, and its arguments are FNode calls (mostly the localized fact type) wrapping UNode
 * values. The edit path checks NewOldData column by column and appends one entry per detected
 * change to the VariantNode, so a single edit can produce several entries. Name and sex facts have
 * their own helpers. A changed fact type is reported as the new type being added with its values
 * and the old type being deleted, which also drives the date, place and text branches.
 */
#region References
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.DF.Utils;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using FTM.Shared.Contracts.History;
using Function = FTM.Data.CommandDescription.Nodes.Function;
#endregion
namespace FTM.Data.CommandDescription
{
    internal class FactBuilder : BaseBuilder<IDbFact>, IFtmHistoryCommandDescBuilder
    {
        public FactBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        /// <summary>
        /// Add and delete share the same owner title and differ only in the code, FC versus FD.
        /// </summary>
        protected override void GetDescriptionForAddInternal(IDbFact fact, 
            NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(fact);
            var factType = fact.FactType.Name;
            descNode = new TNode("FC", new FNode(Function.LocalizedFactType, new UNode(factType)));
        }

        protected override void GetDescriptionForDeleteInternal(IDbFact fact,
            NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(fact);
            var factType = fact.FactType.Name;
            descNode = new TNode("FD", new FNode(Function.LocalizedFactType, new UNode(factType)));
        }

        protected override void GetDescriptionForEditInternal(IDbFact fact,
            NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            // Read from the current fact, so after a type change this is already the new type's
            // name.
            var factType = fact.FactType.Name;
            titleNode = CreateOwnerNode(fact);

            var factTypeChanged = false;
            // Setting this flag makes the date, place and text branches below run even when those
            // columns did not change, so the new type is shown with its full values.
            if (data.IsChanged("FactTypeID"))
            {
                factTypeChanged = true;
                descNode.Add(new TNode("FC", new FNode(Function.LocalizedFactType, new UNode(factType))));
            }

            // Only becoming preferred is reported; clearing the preferred flag adds no entry.
            if (data.IsChanged("Preferred") && fact.IsPreferred)
            {
                descNode.Add(new TNode("FEPF", new FNode(Function.LocalizedFactType, new UNode(factType))));
            }

            // Both directions of the private toggle use the same FEPT code.
            if (data.IsChanged("Private"))
            {
                descNode.Add(new TNode("FEPT", new FNode(Function.LocalizedFactType, new UNode(factType))));
            }

            if (data.IsChanged("Date") || factTypeChanged)
            {
                // IsRemoved is true when Date was in Old and is missing or null in New. Under a
                // type change no FDD is added, because the FD entry for the old type at the end
                // already covers it.
                if (data.IsRemoved("Date"))
                {
                    if (!factTypeChanged)
                        descNode.Add(new TNode("FDD", new FNode(Function.LocalizedFactType, new UNode(factType))));
                }
                else
                {
                    // Also reached on a type change with an unchanged date, so the new type is
                    // listed with its current date.
                    descNode.Add(new TNode("FED", new FNode(Function.LocalizedFactType, new UNode(factType)),
                        new FNode(Function.FactDate, new UNode(fact.Date))));
                }
            }

            if (data.IsChanged("PlaceID") || factTypeChanged)
            {
                if (data.IsRemoved("PlaceID"))
                {
                    if (!factTypeChanged)
                        descNode.Add(new TNode("FDP", new FNode(Function.LocalizedFactType, new UNode(factType))));
                }
                else
                {
                    // The place is shown by its title from GetTitle, not by PlaceID.
                    descNode.Add(new TNode("FEP", new FNode(Function.LocalizedFactType, new UNode(factType)), new UNode(GetTitle(fact.Place))));
                }
            }
            
            if (data.IsChanged("Text") || factTypeChanged)
            {
                // The branch is chosen by the numeric type ID, not by the type name.
                switch (fact.FactTypeId)
                {
                    case (int)WellKnownFactTypeIds.Name:
                        {
                            // Only name types whose FactClass includes AsName retitle the entry
                            // with the person parsed from the new text. When Text is not among the
                            // new values, the stored text is used instead.
                            if ((fact.FactType.FactClass & FactTypeClass.AsName) == FactTypeClass.AsName)
                            {
                                var person = NextDB.DbPersonManager.Get(fact.LinkId);
                                var personNameFromFact = ParsePersonName(data.New.ContainsKey("Text") ? data.New["Text"] as string : fact.Text);
                                titleNode = CreateOwnerNode(person, personNameFromFact);
                            }

                            AddDescriptionForChangedNameFact(fact, data, descNode);
                        }
                        break;

                    case (int)WellKnownFactTypeIds.Sex:
                        {
                            AddDescriptionForChangedSexFact(fact, data, descNode);
                        }
                        break;

                    default:
                        {
                            // Empty or null text counts as removal, which is not reported
                            // separately when the type changed.
                            if (string.IsNullOrEmpty(fact.Text))
                            {
                                if (!factTypeChanged)
                                    descNode.Add(new TNode("FDT", new FNode(Function.LocalizedFactType, new UNode(factType))));
                            }
                            else
                            {
                                descNode.Add(new TNode("FET", new FNode(Function.LocalizedFactType, new UNode(factType)), new UNode(fact.Text)));
                            }
                        }
                        break;
                }
            }

            if (factTypeChanged)
            {
                // The old type ID is unboxed from Old and looked up. If the type is unknown or has
                // an empty name, no deletion entry is added.
                var oldFactTypeName = NextDB.DbFactTypeManager.Get(IntegralUnboxing.ToInt32(data.Old["FactTypeID"]))?.Name;
                if (!string.IsNullOrEmpty(oldFactTypeName))
                {
                    descNode.Add(new TNode("FD", new FNode(Function.LocalizedFactType, new UNode(oldFactTypeName))));
                }
            }
            
            // A LinkID change moves the fact between owners. A missing or zero new link means it
            // was detached, and a missing or zero old link means it was attached.
            if (data.IsChanged("LinkID"))
            {
                if (!data.New.ContainsKey("LinkID") ||
                    (data.New.ContainsKey("LinkID") && Equals(data.New["LinkID"], 0)))
                {
                    // The title uses the old link ID because the fact no longer points at its
                    // former owner. The cast needs Old to hold a boxed int.
                    titleNode = CreateOwnerNode(fact, (int)data.Old["LinkID"]);

                    var removedFactNode = new TNode("FD", new FNode(Function.LocalizedFactType, new UNode(factType)));
                    descNode.Add(removedFactNode);
                }
                

                if (!data.Old.ContainsKey("LinkID") ||
                    (data.Old.ContainsKey("LinkID") && Equals(data.Old["LinkID"], 0)))
                {
                    // On attachment, the add description replaces the title and is appended as one
                    // more entry.
                    GetDescriptionForAddInternal(fact, data, out titleNode, out var addedFactNode);
                    descNode.Add(addedFactNode);
                }

            }


        }

        /// <summary>
        /// When Text was newly added or is unchanged (reached through a type change), only the new
        /// parsed name is shown as FNCT. Otherwise both names are shown: Old "A", New "B" gives
        /// IsAdded false and IsChanged true, so FNCFT(A, B) is added.
        /// </summary>
        private void AddDescriptionForChangedNameFact(IDbFact fact,
            NewOldData data, VariantNode descNode)
        {
            if (data.IsAdded("Text") || !data.IsChanged("Text"))
            {
                var newValue = ParsePersonName(data.New.ContainsKey("Text") ? data.New["Text"] as string : fact.Text);
                descNode.Add(new TNode("FNCT", new UNode(newValue)));
            }
            else
            {
                var oldValue = ParsePersonName(data.Old["Text"] as string);
                var newValue = ParsePersonName(data.New["Text"] as string);
                descNode.Add(new TNode("FNCFT", new UNode(oldValue), new UNode(newValue)));
            }
        }

        /// <summary>
        /// Follows the same pattern as the name helper, but passes the raw values to Function.Sex
        /// instead of parsing them.
        /// </summary>
        private void AddDescriptionForChangedSexFact(IDbFact fact, 
            NewOldData data, VariantNode descNode)
        {
            if (data.IsAdded("Text") || !data.IsChanged("Text"))
            {
                var newValue = data.New.ContainsKey("Text") ? data.New["Text"] : fact.Text;
                descNode.Add(new TNode("FSCT", new FNode(Function.Sex, new UNode(newValue))));
            }
            else
            {
                var oldValue = data.Old["Text"];
                var newValue = data.New["Text"];
                descNode.Add(new TNode("FSCFT", new FNode(Function.Sex, new UNode(oldValue)),
                    new FNode(Function.Sex, new UNode(newValue))));
            }
        }
    }
}
