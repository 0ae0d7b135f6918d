/*
 * Builds command-history descriptions for facts. Add and delete produce one template node that
 * wraps the fact type name in the localized fact-type function. An edit appends one entry to the
 * variant node for each changed field it checks (Preferred, Private, Date, PlaceID, Text), so a
 * single edit can list several changes. Text changes are routed by fact type id: 1 goes to the
 * name path, which may also replace the title, 48 goes to the sex path, and all other ids use
 * generic text wording.
 */
namespace FTM.Data.CommandDescription
{
    using TaldaTor.Shared.Data;
    using TaldaTor.Shared.Interfaces;

    using FTM.Data.DB;
    using FTM.Data.NextDB;
    using FTM.Data.NextDB.Commands;
    using FTM.Data.CommandDescription.Nodes;

    internal class FactBuilder : BaseBuilder<IDbFact>, IFtmHistoryCommandDescBuilder
    {
        public FactBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        { }

        protected override void GetDescriptionForAddInternal(IDbFact fact, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(fact);
            string factTypeName = fact.FactType.Name;
            descNode = new TNode("FC",
                           new FNode(Function.LocalizedFactType,
                               new UNode(factTypeName)));
        }

        protected override void GetDescriptionForDeleteInternal(IDbFact fact, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(fact);
            string factTypeName = fact.FactType.Name;
            descNode = new TNode("FD",
                           new FNode(Function.LocalizedFactType,
                               new UNode(factTypeName)));
        }

        protected override void GetDescriptionForEditInternal(IDbFact fact, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            string factTypeName = fact.FactType.Name;
            titleNode = CreateOwnerNode(fact);
            // Only becoming preferred is reported; clearing the preferred flag adds no entry.
            if (data.IsChanged("Preferred") && fact.IsPreferred)
            {
                descNode.Add(new TNode("FEPF",
                                 new FNode(Function.LocalizedFactType,
                                     new UNode(factTypeName))));
            }

            // A change of the private flag in either direction uses the same template.
            if (data.IsChanged("Private"))
            {
                descNode.Add(new TNode("FEPT",
                                 new FNode(Function.LocalizedFactType,
                                     new UNode(factTypeName))));
            }

            if (data.IsChanged("Date"))
            {
                // A removed date gets the removal template with no value; otherwise the new date
                // is wrapped in the fact-date function.
                if (data.IsRemoved("Date"))
                {
                    descNode.Add(new TNode("FDD",
                                     new FNode(Function.LocalizedFactType,
                                         new UNode(factTypeName))));
                }
                else
                {
                    descNode.Add(new TNode("FED",
                                     new FNode(Function.LocalizedFactType,
                                         new UNode(factTypeName)),
                                     new FNode(Function.FactDate,
                                         new UNode(fact.Date))));
                }
            }

            if (data.IsChanged("PlaceID"))
            {
                if (data.IsRemoved("PlaceID"))
                {
                    descNode.Add(new TNode("FDP",
                                     new FNode(Function.LocalizedFactType,
                                         new UNode(factTypeName))));
                }
                else
                {
                    // The new place appears as its title text, looked up through GetTitle on the
                    // fact's place.
                    descNode.Add(new TNode("FEP",
                                     new FNode(Function.LocalizedFactType,
                                         new UNode(factTypeName)),
                                     new UNode(this.GetTitle(fact.Place))));
                }
            }

            if (data.IsChanged("Text"))
            {
                switch (fact.FactTypeId)
                {
                    case 1:
                        // When the fact type's class includes the IndividualPersonal flag, the
                        // title is rebuilt for the person found by LinkId. It is labelled with the
                        // name parsed from the new Text value instead of the fact's generic owner
                        // node.
                        if ((fact.FactType.FactClass & FactClass.IndividualPersonal) == FactClass.IndividualPersonal)
                        {
                            var person = this.NextDB.DbPersonManager.Get(fact.LinkId);
                            string name = ParsePersonName(data.New["Text"] as string);
                            titleNode = CreateOwnerNode(person, name);
                        }

                        this.AddDescriptionForChangedNameFact(fact, data, descNode);
                        break;
                    case 48:
                        this.AddDescriptionForChangedSexFact(fact, data, descNode);
                        break;
                    default:
                        // An empty or null text after the change is described as a removal;
                        // otherwise the new text is quoted.
                        if (string.IsNullOrEmpty(fact.Text))
                        {
                            descNode.Add(new TNode("FDT",
                                             new FNode(Function.LocalizedFactType,
                                                 new UNode(factTypeName))));
                        }
                        else
                        {
                            descNode.Add(new TNode("FET",
                                             new FNode(Function.LocalizedFactType,
                                                 new UNode(factTypeName)),
                                             new UNode(fact.Text)));
                        }

                        break;
                }
            }
        }

        private void AddDescriptionForChangedNameFact(IDbFact fact, NewOldData data, VariantNode descNode)
        {
            string factTypeName = fact.FactType.Name;
            // A newly added name shows only the new parsed value. Any other change shows the old
            // and new parsed names in that order.
            if (data.IsAdded("Text"))
            {
                descNode.Add(new TNode("FNCT", new UNode(ParsePersonName(data.New["Text"] as string))));
            }
            else
            {
                descNode.Add(new TNode("FNCFT",
                        new UNode(ParsePersonName(data.Old["Text"] as string)),
                        new UNode(ParsePersonName(data.New["Text"] as string))));
            }
        }

        private void AddDescriptionForChangedSexFact(IDbFact fact, NewOldData data, VariantNode descNode)
        {
            string factTypeName = fact.FactType.Name;
            // Sex values are passed through the Sex function as raw Text values without parsing,
            // with only the new value when added and old then new otherwise.
            if (data.IsAdded("Text"))
            {
                descNode.Add(new TNode("FSCT",
                                 new FNode(Function.Sex,
                                     new UNode(data.New["Text"]))));
            }
            else
            {
                descNode.Add(new TNode("FSCFT",
                                 new FNode(Function.Sex,
                                     new UNode(data.Old["Text"])),
                                 new FNode(Function.Sex,
                                     new UNode(data.New["Text"]))));
            }
        }
    }
}
