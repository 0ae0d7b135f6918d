/*
 * Holds one changeable fact text; the IText view and Value read and write the same string.
 */
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>A plain fact text.</summary>
    public class Text : IText
    {
        public Text(string text)
        {
            Value = text;
        }

        string IText.Text
        {
            get => Value;
            set => Value = value;
        }

        public string Value { get; set; }

        /// <summary>
        /// A null value shows as empty text.
        /// </summary>
        public override string ToString() => Value ?? string.Empty;
    }
}
