/*
 * Describes adding and removing a child's link to a relationship, choosing the parents, a sibling
 * or the child as the owner, depending on what the relationship holds.
 */
namespace FTM.Data.CommandDescription
{
    using FTM.Data.CommandDescription.Nodes;
    using FTM.Data.DB;
    using FTM.Data.NextDB;
    using FTM.Data.NextDB.Commands;
    using TaldaTor.Shared;
    using TaldaTor.Shared.Commands;
    using System.Linq;

    internal class ChildRelationshipBuilder : BaseBuilder<IDbChildRelationship>, IFtmHistoryCommandDescBuilder
    {
        public ChildRelationshipBuilder( IFtmDatabaseNext nextDb ) : base(nextDb)
        {

        }

        /// <summary>
        /// With at least one positive parent ID, the owner comes from the child link itself. With
        /// no parents and more than one child, the owner comes from another child; for example,
        /// adding B to a parentless relationship holding A and B picks A, whose owner then falls
        /// through to A's person. With one child or none, the child person is the owner. A null
        /// relationship, or no sibling that differs by reference, leaves both nodes null.
        /// </summary>
        protected override void GetDescriptionForAddInternal( IDbChildRelationship child, NewOldData data, out BaseNode titleNode, out BaseNode descNode )
        {
            IDbRelationship adoption = child.Relationship;
            if (adoption != null)
            {
                if (adoption.Person1ID > 0 || adoption.Person2ID > 0)
                {
                    titleNode = CreateOwnerNode( child );
                    descNode = new TNode( "CRCC", new UNode( GetTitle( this.NextDB.DbPersonManager.Get( child.PersonId ) ) ) );
                    return;
                }
                else if (adoption.ChildRelationships.Count > 1)
                {
                    IDbChildRelationship sibling = adoption.ChildRelationships.FirstOrDefault( ( IDbChildRelationship sibling1 ) => { return sibling1 != child; } );
                    if (sibling != null)
                    {
                        titleNode = CreateOwnerNode( sibling );
                        descNode = new TNode( "CRCS", new UNode( GetTitle( this.NextDB.DbPersonManager.Get( child.PersonId ) ) ) );
                        return;
                    }
                }
                else
                {
                    titleNode = CreateOwnerNode( this.NextDB.DbPersonManager.Get( child.PersonId ) );
                    descNode = new TNode( "CRCP" );
                    return;
                }
            }

            titleNode = null;
            descNode = null;
            return;
        }

        protected override void GetDescriptionForDeleteInternal( IDbChildRelationship child, NewOldData data, out BaseNode titleNode, out BaseNode descNode )
        {
            // Delete always uses the child link's owner, so a link with no positive parent or
            // child ID reaches the debug assert and gets a null title.
            titleNode = CreateOwnerNode( child );
            descNode = new TNode( "CRD", new UNode( GetTitle( this.NextDB.DbPersonManager.Get( child.PersonId ) ) ) );
        }
    }
}
