using System.Collections.Generic;
using System.Xml;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// Counts how many elements of the open IODD refer to each text id, so that an editor changes a text that
    /// more than one element shows through a new text id instead of changing it for all of them.
    /// </summary>
    public static class TextRefCounter
    {
        private static readonly Dictionary<string, int> _counters = new Dictionary<string, int>();
        private static readonly object _lock = new object();

        /// <summary>
        /// Starts the count again from the textId attributes of an IODD document (the texts themselves are not counted).
        /// </summary>
        public static void Count(XmlDocument iodd)
        {
            lock (_lock)
            {
                _counters.Clear();
                foreach (XmlAttribute attribute in iodd.SelectNodes("//@textId"))
                {
                    IncreaseCounter(attribute.Value);
                }
            }
        }

        /// <summary>
        /// More than one element refers to the text id.
        /// </summary>
        public static bool HasMultiReference(string textId)
        {
            lock (_lock)
            {
                return textId != null && _counters.TryGetValue(textId, out int count) && count > 1;
            }
        }

        public static void IncreaseCounter(string textId)
        {
            if (textId == null)
            {
                return;
            }

            lock (_lock)
            {
                _counters.TryGetValue(textId, out int count);
                _counters[textId] = count + 1;
            }
        }

        public static void DecreaseCounter(string textId)
        {
            if (textId == null)
            {
                return;
            }

            lock (_lock)
            {
                if (_counters.TryGetValue(textId, out int count))
                {
                    if (count > 1)
                    {
                        _counters[textId] = count - 1;
                    }
                    else
                    {
                        _counters.Remove(textId);
                    }
                }
            }
        }
    }
}
