/*
 * Internal function identifiers numbered from zero, with Invalid set to -1 so it stays distinct
 * from the default zero, LocalizedFactType.
 */
namespace FTM.Data.CommandDescription.Nodes
{
    internal enum Function
    {
        Invalid = -1,
        LocalizedFactType,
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
