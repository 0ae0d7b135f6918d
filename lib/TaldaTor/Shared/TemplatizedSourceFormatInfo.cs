namespace TaldaTor.Shared
{
    /// <summary>The formatter of master sources made from source templates (titles as SourceFormatInfo).</summary>
    public class TemplatizedSourceFormatInfo : SourceFormatInfo
    {
        public static new TemplatizedSourceFormatInfo Default { get; } = GetDefault<Interfaces.ISource, TemplatizedSourceFormatInfo>();
    }
}
