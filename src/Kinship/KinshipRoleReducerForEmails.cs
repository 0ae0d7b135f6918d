/*
 * Maps a full kinship description to a short role word for use in emails, or to an empty string
 * when no role fits. The checks run in a fixed order and the first hit decides the result. The two
 * exact-match cases also set useWithoutName, so that role can stand without a name.
 */
using FTM.Bridge;
using FTM.Data.Properties;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Kinship {
    
  public static class KinshipRoleReducerForEmails {
    // Let's try to figure which role applies best for emails.
    public static string ReduceKinshipString(string kinshipName, out bool useWithoutName) {
      // Cleared first so every return path, including the empty results, reports false unless one
      // of the two exact-match branches sets it.
      useWithoutName = false;
      if (KinshipContains(kinshipName, Resources.Of_Delimiter)) {
          return string.Empty;
      }
      // Only these two tests compare the whole string (case-insensitive, invariant culture). Every
      // later test is a substring match, so order matters: a name containing several entries takes
      // the earliest one's result.
      if ((KinshipEquals(kinshipName, SharedResource("Kinship_F")))) {
        useWithoutName = true;
        return Resources.Dad;
      }
      if ((KinshipEquals(kinshipName, SharedResource("Kinship_M")))) {
        useWithoutName = true;
        return Resources.Mom;
      }
      if ((KinshipContains(kinshipName, Resources.Cousin))) {
        return Resources.Cousin;
      }
      if ((KinshipContains(kinshipName, SharedResource("Kinship_GS")))) {
        return string.Empty;
      }
      if ((KinshipContains(kinshipName, SharedResource("Kinship_GD")))) {
        return string.Empty;
      }
      if ((KinshipContains(kinshipName, SharedResource("Kinship_PB")))) {
        return SharedResource("Kinship_PB");
      }
      if ((KinshipContains(kinshipName, SharedResource("Kinship_PZ")))) {
        return SharedResource("Kinship_PZ");
      }
      if ((KinshipContains(kinshipName, SharedResource("Kinship_PF")))) {
        return Resources.GrandPa;
      }
      if ((KinshipContains(kinshipName, SharedResource("Kinship_PM")))) {
        return Resources.GrandMa;
      }
      if ((KinshipContains(kinshipName, SharedResource("Kinship_PPZ")))) {
        return Resources.GrandMa;
      }
      if ((KinshipContains(kinshipName, SharedResource("Kinship_PPB")))) {
        return Resources.GrandPa;
      }
      if ((KinshipContains(kinshipName, Resources.GreatAunt))) {
        return Resources.GrandMa;
      }
      if ((KinshipContains(kinshipName, Resources.GreatUncle))) {
        return Resources.GrandPa;
      }
      return string.Empty;
    }

    /// <summary>
    /// Strips the prefix and hands the rest to ToKinship, e.g. "Kinship_PB" passes "PB". The name
    /// must be at least as long as the prefix, or Substring throws.
    /// </summary>
    private static string SharedResource(string name) {
      return TaldaTor.Shared.Data.StringExtensions.ToKinship(name.Substring("Kinship_".Length)); // the shared kinship wording ("Kinship_PB": "Parent's brother")
    }

    private static bool KinshipEquals(string kinshipName, string checkKinship) {
      return kinshipName.Equals(checkKinship, System.StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// kinshipName must not be null, since IndexOf is called on it directly.
    /// </summary>
    private static bool KinshipContains(string kinshipName, string checkKinship) {
      if (kinshipName.IndexOf(checkKinship, 0, System.StringComparison.InvariantCultureIgnoreCase) != -1) {
        return true;
      }

      return false;
    }
  }
}
