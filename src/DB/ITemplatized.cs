namespace FTM.Data.DB
{
    /// <summary>
    /// An object filled from a source template: the template's id and the values of its fields,
    /// in the template's field order.
    /// </summary>
    public interface ITemplatized
    {
        int TemplateId { get; set; }

        object[] Data { get; set; }
    }
}
