using TaldaTor.Shared.Interfaces;

namespace FTM.Shared
{
    /// <summary>
    /// Kinship role codes: one letter per step, the last one the relative's own role.
    /// Neutral / male / female: E (spouse) H W, P (parent) F M, C (child) S D, G (sibling) B Z.
    /// E.g. "FM" is the father's mother.
    /// </summary>
    public static class KinshipRole
    {
        internal const string Neutral = "EPCG", Male = "HFSB", Female = "WMDZ";

        /// <summary>The role with its last step given the form of <paramref name="sex"/> (neutral for Unknown).</summary>
        public static string Genderize(string role, Sex sex)
        {
            if (string.IsNullOrEmpty(role)) return role;
            int i = Index(role[role.Length - 1]);
            if (i < 0) return role;
            var forms = sex == Sex.Male ? Male : sex == Sex.Female ? Female : Neutral;
            return role.Substring(0, role.Length - 1) + forms[i];
        }

        /// <summary>The sex the last step of the role implies.</summary>
        public static Sex GetSex(string role)
        {
            if (string.IsNullOrEmpty(role)) return Sex.Unknown;
            char c = role[role.Length - 1];
            return Male.IndexOf(c) >= 0 ? Sex.Male : Female.IndexOf(c) >= 0 ? Sex.Female : Sex.Unknown;
        }

        /// <summary>Swaps the sex of the last step: "H" gives "W", "FM" gives "FF"; neutral roles stay.</summary>
        public static string ReverseGender(string role)
        {
            var sex = GetSex(role);
            return sex == Sex.Unknown ? role : Genderize(role, sex.Reverse());
        }

        internal static int Index(char c)
        {
            int i = Neutral.IndexOf(c);
            if (i < 0) i = Male.IndexOf(c);
            if (i < 0) i = Female.IndexOf(c);
            return i;
        }
    }
}
