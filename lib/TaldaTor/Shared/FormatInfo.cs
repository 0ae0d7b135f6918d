using System;
using System.Globalization;

namespace TaldaTor.Shared
{
    /// <summary>
    /// Base of the display formatters: an ICustomFormatter/IFormatProvider whose results are kept
    /// in an optional cache (keyed by format and value) until FlushCache or a cache swap.
    /// </summary>
    public class FormatInfo : IFormatProvider, ICustomFormatter
    {
        readonly object _sync = new object();

        /// <summary>Cache of formatted texts; null switches caching off.</summary>
        public MyCache<string> Cache { get; set; } = new MyCache<string>();

        /// <summary>The shared instance of <typeparamref name="TFormatInfo"/> used for values of type <typeparamref name="T"/>.</summary>
        public static TFormatInfo GetDefault<T, TFormatInfo>() where TFormatInfo : FormatInfo, new()
        {
            return Defaults<T, TFormatInfo>.Instance;
        }

        static class Defaults<T, TFormatInfo> where TFormatInfo : FormatInfo, new()
        {
            internal static readonly TFormatInfo Instance = new TFormatInfo();
        }

        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) || formatType.IsInstanceOfType(this) ? this : null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            var cache = Cache;
            var key = cache == null ? null : GetCacheKey(format, arg);
            if (key != null)
            {
                lock (_sync)
                {
                    var hit = cache[key];
                    if (hit != null)
                        return hit;
                }
            }

            var text = InnerFormat(format, arg, formatProvider);
            if (key != null && text != null)
            {
                lock (_sync)
                {
                    cache.Remove(key);
                    cache.Add(key, text);
                }
            }
            return text;
        }

        /// <summary>Drops every cached text, so the next Format call formats afresh.</summary>
        public void FlushCache()
        {
            var cache = Cache;
            if (cache == null) return;
            lock (_sync) cache.Clear();
        }

        /// <summary>
        /// The cache key of a value, or null when it is not cached. Strings, enums and numbers are
        /// keyed by their value; formatters of entities key them by their record id.
        /// </summary>
        protected virtual string GetCacheKey(string format, object arg)
        {
            if (arg is string || arg is Enum || (arg != null && arg.GetType().IsPrimitive))
                return (format ?? string.Empty) + "\u0001" + arg.GetType().Name + "\u0001" + Convert.ToString(arg, CultureInfo.InvariantCulture);
            return null;
        }

        /// <summary>Formats without the cache: IFormattable values with the format, others by ToString.</summary>
        protected virtual string InnerFormat(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg == null)
                return null;
            if (arg is IFormattable formattable && !(arg is Interfaces.IFormattableEx))
                return formattable.ToString(format, formatProvider ?? CultureInfo.CurrentCulture);
            return arg.ToString();
        }

        /// <summary>Puts another cache on a formatter for the length of a using block.</summary>
        public sealed class CacheSwapper : IDisposable
        {
            readonly FormatInfo _formatInfo;
            readonly MyCache<string> _previous;

            public CacheSwapper(MyCache<string> cache, FormatInfo formatInfo)
            {
                _formatInfo = formatInfo;
                _previous = formatInfo.Cache;
                formatInfo.Cache = cache;
            }

            public void Dispose()
            {
                _formatInfo.Cache = _previous;
            }
        }
    }
}
