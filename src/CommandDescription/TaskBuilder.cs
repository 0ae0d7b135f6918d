/*
 * Builds history nodes for IDbTask changes. Add and delete pair the task's owner title with a
 * fixed code. Edit checks text, category, due date, priority, completion and the linked object, in
 * that order, and appends one entry per changed field. Text, completion and the linked person are
 * read from the task object, while category, due date and priority are read from data.New.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using TaldaTor.Shared.Data;

namespace FTM.Data.CommandDescription
{
    /// <summary>
    /// Builder pre úlohy
    /// </summary>
    internal class TaskBuilder : BaseBuilder<IDbTask>, IFtmHistoryCommandDescBuilder
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public TaskBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbTask task, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(task);
            descNode = new TNode("TAC");
        }

        protected override void GetDescriptionForDeleteInternal(IDbTask task, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(task);
            descNode = new TNode("TAD");
        }

        /// <summary>
        /// vytvorí popis zmien úlohy
        /// </summary>
        protected override void GetDescriptionForEditInternal(IDbTask task, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            // zmena textu úlohy
            if (data.IsChanged("TaskText"))
            {
                descNode.Add(new TNode("TAED", new UNode(task.Text)));
            }
            // zmena kategórie
            if (data.IsChanged("Category"))
            {
                // The new category ID is looked up as a tag, and the entry carries that tag's name
                // rather than the ID.
                var cat = NextDB.DbTagManager.Get((int)data.New["Category"]);
                descNode.Add(new TNode("TAEC", new UNode(cat.Name)));
            }
            // zmena termínu
            if (data.IsChanged("DueDate"))
            {
                // The raw new due date is passed inside an FNode for TaskDueDate, which
                // FunctionMapping names "TDT". No formatting happens here.
                descNode.Add(new TNode("TAEDD", new FNode(Function.TaskDueDate, new UNode(data.New["DueDate"]))));
            }
            // zmena priority
            if (data.IsChanged("TaskPriority"))
            {

                // Same pattern for priority, wrapped as TaskPriority and named "TP".
                descNode.Add(new TNode("TAEP", new FNode(Function.TaskPriority, new UNode(data.New["TaskPriority"]))));
            }
            // zmena dokončenia
            if (data.IsChanged("Complete"))
            {
                // The current Complete flag picks between the two codes, so switching it on gives
                // "TAECMPL1" and switching it off gives "TAECMPL0".
                if (task.Complete)
                {
                    descNode.Add(new TNode("TAECMPL1"));
                }
                else
                {
                    // ak je nula, zmenená na nie kompletná, 
                    descNode.Add(new TNode("TAECMPL0"));
                }
            }
            // zmena prepojenej osoby
            if (data.IsChanged("LinkID"))
            {
                // Only a person link is recorded; a LinkID change to any other object type, or to
                // none, adds no entry.
                if (task.LinkedDataObject is IDbPerson)
                {
                    var person = (IDbPerson)task.LinkedDataObject;
                    if (person != null)
                    {
                        descNode.Add(new TNode("TAEL", new UNode(GetTitle(person))));
                    }
                }
            }

            // Null title when no check above produced an entry.
            titleNode = descNode.IsEmpty ? null : CreateOwnerNode(task);
        }
    }
}
