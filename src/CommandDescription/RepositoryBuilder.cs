/*
 * Builds history title and description nodes for IDbRepository changes. Add and delete pair the
 * owner title with a code node that carries the repository name. Edit adds one entry per changed
 * field among Name, Address, Phone and Email, in that order.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using TaldaTor.Shared.Data;

namespace FTM.Data.CommandDescription
{
    internal class RepositoryBuilder : BaseBuilder<IDbRepository>, IFtmHistoryCommandDescBuilder
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public RepositoryBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbRepository repo, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(repo);
            descNode = new TNode("RPCN", new UNode(repo.Name));
        }

        protected override void GetDescriptionForDeleteInternal(IDbRepository repo, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(repo);
            descNode = new TNode("RPD", new UNode(repo.Name));
        }

        protected override void GetDescriptionForEditInternal(IDbRepository repo, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            // Each entry takes its value from repo, so it shows the field after the edit rather
            // than the old value.
            if (data.IsChanged("Name"))
            {
                descNode.Add(new TNode("RPEN", new UNode(repo.Name)));
            }
            if (data.IsChanged("Address"))
            {
                descNode.Add(new TNode("RPEA", new UNode(repo.Address)));
            }
            if (data.IsChanged("Phone"))
            {
                descNode.Add(new TNode("RPEPN", new UNode(repo.Phone)));
            }
            if (data.IsChanged("Email"))
            {
                descNode.Add(new TNode("RPEEA", new UNode(repo.Email)));
            }

            // Assigned after the checks, so an edit that changes none of these four fields yields
            // a null title and no entries.
            titleNode = descNode.IsEmpty ? null : CreateOwnerNode(repo);
        }
    }
}
