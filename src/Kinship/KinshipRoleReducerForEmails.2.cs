/*
 * Reduces a kinship description to a short role label, or to an empty string, by testing it for
 * resource-text substrings in a fixed order where the first match wins. Some matches return empty,
 * some return a label resource, and two return the matched text itself.
 */
using System;
using System.Text;
using FTM.Data.Properties;

namespace FTM.Data.Kinship
{
    public static class KinshipRoleReducerForEmails
    {
        public static string ReduceKinshipString(string kinshipName)
        {
            // Checked first, so any name containing the Of_Delimiter text returns empty even if a
            // later pattern also appears.
            if (KinshipContains(kinshipName, Resources.Of_Delimiter))
                return string.Empty;
            if (KinshipContains(kinshipName, Resources.Cousin))
                return Resources.Cousin;
            // Keys are looked up on each call; ResourceManager.GetString returns null for a
            // missing key, which makes the containment test throw.
            if (KinshipContains(kinshipName, TaldaTor.Shared.Properties.Resources.ResourceManager.GetString("Kinship_GS")))
                return string.Empty;
            if (KinshipContains(kinshipName, TaldaTor.Shared.Properties.Resources.ResourceManager.GetString("Kinship_GD")))
                return string.Empty;
            
            // exceptions
            if (KinshipContains(kinshipName, TaldaTor.Shared.Properties.Resources.ResourceManager.GetString("Kinship_PB")))
                return TaldaTor.Shared.Properties.Resources.ResourceManager.GetString("Kinship_PB");
            if (KinshipContains(kinshipName, TaldaTor.Shared.Properties.Resources.ResourceManager.GetString("Kinship_PZ")))
                return TaldaTor.Shared.Properties.Resources.ResourceManager.GetString("Kinship_PZ");

            // Several patterns map to the same two labels: Kinship_PF, Kinship_PPB and GreatUncle
            // yield GrandPa, while Kinship_PM, Kinship_PPZ and GreatAunt yield GrandMa.
            if (KinshipContains(kinshipName, TaldaTor.Shared.Properties.Resources.ResourceManager.GetString("Kinship_PF")))
                return Resources.GrandPa;
            if (KinshipContains(kinshipName, TaldaTor.Shared.Properties.Resources.ResourceManager.GetString("Kinship_PM")))
                return Resources.GrandMa;

            if (KinshipContains(kinshipName, TaldaTor.Shared.Properties.Resources.ResourceManager.GetString("Kinship_PPZ")))
                return Resources.GrandMa;
            if (KinshipContains(kinshipName, TaldaTor.Shared.Properties.Resources.ResourceManager.GetString("Kinship_PPB")))
                return Resources.GrandPa;

            if (KinshipContains(kinshipName, Resources.GreatAunt))
                return Resources.GrandMa;
            if (KinshipContains(kinshipName, Resources.GreatUncle))
                return Resources.GrandPa;

            return string.Empty;
        }

        private static bool KinshipContains(string kinshipName, string checkKinship)
        {
            // Case-insensitive invariant-culture search from index 0; a null kinshipName throws
            // rather than returning false.
            if (kinshipName.IndexOf(checkKinship, 0, StringComparison.InvariantCultureIgnoreCase) != -1)
                return true;
            return false;
        }
    }
}
