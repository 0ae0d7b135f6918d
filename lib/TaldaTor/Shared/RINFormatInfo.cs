namespace TaldaTor.Shared
{
    public static class RINFormatInfo
    {
        /// <summary>Composite format of a person's automatic reference number; {0} is the record id.</summary>
        public static string AutoRINPersonFormat => "{0}";
    }
}
