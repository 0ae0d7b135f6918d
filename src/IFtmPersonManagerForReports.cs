/*
 * Four parameterless methods, each returning a list of persons for a named report, such as
 * surname, data errors or LDS summary.
 */
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public interface IFtmPersonManagerForReports
    {
        IList<IPerson> GetAllPersonsForSurmaneReport();
        IList<IPerson> GetAllPersonsForListOfIndividualsReport();
        IList<IPerson> GetAllPersonsForDataErrorsReport();
        IList<IPerson> GetAllPersonsForLdsSummaryReport();
    }
}
