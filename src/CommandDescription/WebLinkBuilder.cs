/*
 * Builds history nodes for IDbWebLink changes, with the title chosen by GetWebLinkOwner from the
 * object the link is attached to. Add and delete use fixed codes. Edit records a changed Url or
 * Title, with the value read from webLink.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using FTM.Data.NextDB.Managers;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.CommandDescription
{
    internal class WebLinkBuilder : BaseBuilder<IDbWebLink>, IFtmHistoryCommandDescBuilder
    {
        /// <summary>
        /// Because of webLink?., a null link reaches CreateOwnerNode with a null argument instead
        /// of throwing here.
        /// </summary>
        private ONode GetWebLinkOwner(IDbWebLink webLink)
        {
            // výnimka - ak je odkaz pripojený k zdroju, titulok sa vytvorí z citácie s adresou odkazu
            if (webLink?.LinkedDataObject is IDbSource webSource)
            {
                // The link's current Url goes into the citation data, so after a URL edit the
                // title already shows the new address. The title node is typed as Source and
                // carries the source's ID.
                var cdToCurrentTitle = DbCitationManager.InitializeCitationDataWithDbSource(new CitationData(), webSource, webLink.Url);
                return new ONode(GetTitle(cdToCurrentTitle), (int)FtmDataObjectType.Source, webSource.ID);
            }
            // inak vráti vlastníka odkazu
            return CreateOwnerNode(webLink?.LinkedDataObject);
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public WebLinkBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbWebLink webLink, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = GetWebLinkOwner(webLink);
            descNode = new TNode("WLC");
        }

        protected override void GetDescriptionForDeleteInternal(IDbWebLink webLink, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = GetWebLinkOwner(webLink);
            descNode = new TNode("WLD");
        }

        protected override void GetDescriptionForEditInternal(IDbWebLink webLink, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            if (data.IsChanged("Url"))
            {
                descNode.Add(new TNode("WLEU", new UNode(webLink.Url)));
            }
            if (data.IsChanged("Title"))
            {
                descNode.Add(new TNode("WLET", new UNode(webLink.Title)));
            }
            // Null title when neither Url nor Title changed.
            titleNode = descNode.IsEmpty ? null : GetWebLinkOwner(webLink);
        }
    }
}
