/*
 * Invalid is -1, so LocalizedFactType takes 0 and is the default value, and the rest count up to
 * Owner at 13.
 */
namespace FTM.Data.CommandDescription.Nodes
{
    internal enum Function
    {
        Invalid = -1,
        LocalizedFactType = 0,
        FactDate,
        Sex,
        TaskPriority,
        LocalizedColorList,
        LocalizedRelationshipNature,
        LocalizedRelationshipStatus,
        LocalizedKinship,
        Rtf,
        TaskDueDate,
        Location,
        MasterSourceType,
        MasterSourceTemplateDataField,
        Owner
    }
}
