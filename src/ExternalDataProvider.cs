/*
 * Integer identifier constants for external sources, in two separate ranges, 1 to 5 and 100 to
 * 102; the class holds no state or behaviour.
 */
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public class ExternalDataProvider
    {
        public const int Ancestry = 1;
        public const int RootsWeb = 2;
        public const int Genealogy = 3;
        public const int FamilySearch = 4;
        public const int Findmypast = 5;

        public const int Google = 100;
        public const int Yahoo = 101;
        public const int Bing = 102;
    }
}
