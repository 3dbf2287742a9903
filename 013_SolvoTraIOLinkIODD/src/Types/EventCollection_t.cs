/*
 * Holds a device's events and converts them to and from an EventCollection element, resolving
 * standard event references through the shared StandardEvents dictionary keyed by event code. For
 * V1.1 output, events with a standard code are written as references, while other versions write
 * every event in full.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
    public sealed class EventCollection_t
    {
        /// <summary>
        /// Initialized at declaration, so both constructors start from an empty list.
        /// </summary>
        private List<Event_t> _events = new List<Event_t>();

        public const String NodeName = "EventCollection";

        public List<Event_t> Events { get { return _events; } }

        /// <summary>
        /// Serializes the EventCollection
        /// </summary>
        /// <returns></returns>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version = IODDVersion.V11, String namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            XmlNode n = xDoc.CreateElement(NodeName, namespaceUri);
            foreach (var evt in Events) {
                Event_t event_t = null;
                // The reference is built from the standard entry found for the code, not from evt
                // itself, so the code alone decides whether an event is written as a reference.
                if (StandardDefinitionsParser_t.StandardEvents.TryGetValue(evt.Code, out event_t)) {
                    if (version == IODDVersion.V11) {
                        n.AppendChild(((StdEventRef_t)event_t).ToXmlNode(xDoc, namespaceUri));
                    } else {
                        n.AppendChild(evt.ToXmlNode(xDoc, version, namespaceUri));
                    }
                } else {
                    n.AppendChild(evt.ToXmlNode(xDoc, version, namespaceUri));
                }
            }
            return n;
        }

        public Event_t GetEvent(UInt16 eventCode)
        {
            // Returns the first event with that code, or null when none has it.
            return _events.Find(x => x.Code == eventCode);
        }

        /// <summary>
        /// Simple constructor
        /// </summary>
        public EventCollection_t()
        {
        }

        /// <summary>
        /// Constructor from XmlNode
        /// </summary>
        /// <param name="eventCollectionNode"></param>
        public EventCollection_t(XmlNode eventCollectionNode)
        {
            // A null node throws NullReferenceException; children other than StdEventRef and Event
            // are skipped.
            foreach (XmlNode node in eventCollectionNode.ChildNodes) {
                try {
                    if (node.LocalName.Equals("StdEventRef")) {
                        var stdEvent = new StdEventRef_t(node);
                        Event_t evtType = null;
                        if (StandardDefinitionsParser_t.StandardEvents.TryGetValue(stdEvent.Code, out evtType)) {
                            // The stored object is the dictionary's own instance, shared with
                            // every collection that refers to that code; unknown codes are dropped
                            // silently.
                            _events.Add(evtType);
                        }
                    } else if (node.LocalName.Equals("Event")) {
                        _events.Add(new Event_t(node));
                    }
                } catch {
                    // With parsing exceptions tolerated, a failing child is skipped and reading
                    // continues with the next one.
                    if (!Helper.ParserSettings.TolerateParsingExceptions) {
                        throw;
                    }
                }
            }
        }
    }
}
