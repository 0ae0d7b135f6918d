using System;

namespace TaldaTor.Shared
{
    /// <summary>
    /// Formatter of the also-known-as view of a person (FtmPersonManager wraps the person's own
    /// formatter in it); formats through the wrapped formatter, its own cache kept apart.
    /// </summary>
    public class PersonAKAFormatInfo : FormatInfo
    {
        readonly FormatInfo _inner;

        public PersonAKAFormatInfo(FormatInfo inner)
        {
            _inner = inner ?? PersonFormatInfo.Default;
        }

        protected override string InnerFormat(string format, object arg, IFormatProvider formatProvider)
        {
            return _inner.Format(format, arg, formatProvider);
        }
    }
}
