/*
 * Carries a repository's id, name and contact details (address, phone, email) as settable
 * properties.
 */
namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The data of a repository.</summary>
    public class RepositoryData
    {
        public RepositoryID ID { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
    }
}
