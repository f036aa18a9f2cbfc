/*
 * Records which phase-key strings apply on each year and day of a construction calendar, and reads
 * and writes that record as XML. Callers first set YearToSet and DayToSet, which select one cell,
 * and then call SetOneString to add a key to it or read ListToGet to fetch its keys. All data sits
 * in one nested dictionary that maps year to day to a sorted list of keys. WriteXml emits Year,
 * Day and PhaseKey elements, ReadXml rebuilds the dictionary from them, and the static Schema
 * property describes the same shape for the XmlSchemaProvider hook.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// Stores which project phases run on each year and day, serializable as XML
    /// </summary>
    [XmlRoot(ElementName = "ConstructionCalendarRoot", Namespace = "http://urbemis.com/schemas/urbemis9", IsNullable = false)]
    [XmlSchemaProvider("GetConstructionCalendarSchema")]
    [Serializable()]
    public class ConstructionCalendar : BizBase, IXmlSerializable
    {

        /// <summary>
        /// Year to be set using the analysis
        /// </summary>
        public int YearToSet
        {
            // Zero is the unset value: while either selector is zero, SetOneString refuses to
            // store and ListToGet returns an empty list, so year 0 can never hold data.
            set { _yearToSet = value; }
            get { return _yearToSet; }
        }

        /// <summary>
        /// Day(JulianDay) to be set using the analysis
        /// </summary>
        public int DayToSet
        {
            // Like the year, a zero day blocks both storing and lookup, so day 0 cannot be used as
            // a real day.
            set { _dayToSet = value; }
            get { return _dayToSet; }
        }

        /// <summary>
        /// ProjectPhase list that matches the year and day above
        /// </summary>
        public List<String> ListToGet
        {
            get
            {
                // Every miss (an unset selector, an unknown year or an unknown day) yields a fresh
                // empty list, so callers never get null here.
                if ((_yearToSet == 0) || (_dayToSet == 0))
                    return new List<string>();
                else
                {
                    Dictionary<int, List<string>> innerTmp;
                    if (_calendarByYear.TryGetValue(_yearToSet, out innerTmp))
                    {
                        List<string> tmpList;
                        // On a hit, the stored list itself is returned rather than a copy, so
                        // adding to it changes the calendar without going through SetOneString's
                        // sorting.
                        if (innerTmp.TryGetValue(_dayToSet,out tmpList))
                            return tmpList;
                        else
                            return new List<string>();
                    }
                    else
                        return new List<string>();
                }            
            }
        }

        /// <summary>
        /// Namespace that qualifies every Year, Day and PhaseKey element read or written below; it
        /// matches the XmlRoot namespace and the one Schema declares.
        /// </summary>
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        public ConstructionCalendar() { this.BizObjectState = BizObjectStateEnum.unchanged; }

        /// <summary>
        /// store information of ProjectPhase calendar
        /// </summary>
        private Dictionary<int, Dictionary<int, List<string>>> _calendarByYear = new Dictionary<int, Dictionary<int, List<string>>>();

        /// <summary>
        /// Both selectors start at zero, so a new calendar rejects SetOneString until they are
        /// assigned.
        /// </summary>
        private int _dayToSet = 0;
        private int _yearToSet = 0;

        public void ClearDictionary()
        {
            // A new dictionary is assigned instead of clearing the old one, so a shallow copy or a
            // dictionary already returned by GetDictForAGivenYear keeps the old entries.
            _calendarByYear = new Dictionary<int, Dictionary<int, List<string>>>();
        }

        /// <summary>
        /// Returns a shallow copy of this calendar
        /// </summary>
        /// <returns></returns>
        public ConstructionCalendar ShallowCopy()
        {
            // MemberwiseClone copies the two selectors by value but copies only the reference to
            // the calendar dictionary, so SetOneString on either object changes what both see
            // until one of them calls ClearDictionary.
            return (ConstructionCalendar)this.MemberwiseClone();
        }

        /// <summary>
        /// used to know information about what projectphase is running every year and day
        /// </summary>
        /// <param name="stringToSet"></param>
        /// <returns></returns>
        public bool SetOneString(string stringToSet)
        {
            // Returns false and stores nothing unless both selectors are non-zero.
            if ((_yearToSet == 0) || (_dayToSet == 0))
            {
                return false;
            }
            else
            {
                Dictionary<int, List<string>> innerTmp;
                List<string> tmpListLocal;
                if (_calendarByYear.ContainsKey(_yearToSet))
                {
                    if (_calendarByYear.TryGetValue(_yearToSet, out innerTmp))
                    {
                        // When the year exists but the day does not, this empty list becomes the
                        // day's list; if the day exists, TryGetValue replaces it with the stored
                        // list.
                        tmpListLocal = new List<string>();
                        if (innerTmp.ContainsKey(_dayToSet))
                        {
                            // The existing entry is removed so the Add below can put the same list
                            // back under the day without a duplicate-key exception.
                            if (innerTmp.TryGetValue(_dayToSet, out tmpListLocal))
                                innerTmp.Remove(_dayToSet);
                        }
                        // Duplicates are not filtered, so adding the same key twice stores it
                        // twice. For example, with year 2 and day 15, adding "B" and then "A"
                        // leaves ["A", "B"] under that cell.
                        tmpListLocal.Add(stringToSet);
                        tmpListLocal.Sort();
                        innerTmp.Add(_dayToSet, tmpListLocal);
                    }
                }
                else
                {
                    // A year seen for the first time gets a one-element list, which needs no sort.
                    innerTmp = new Dictionary<int, List<string>>();
                    tmpListLocal = new List<string>();
                    tmpListLocal.Add(stringToSet);
                    innerTmp.Add(_dayToSet, tmpListLocal);
                    _calendarByYear.Add(_yearToSet, innerTmp);
                }
                return true;
            }
        }

        /// <summary>
        /// Calculates available years inside the construction calendar
        /// </summary>
        /// <returns></returns>
        public List<int> CalcYears()
        {
            List<int> tmpOut = new List<int>();
            // Returns one entry per stored year, in the dictionary's enumeration order, or an
            // empty list for an empty calendar.
            foreach (KeyValuePair<int, Dictionary<int, List<string>>> kvp0 in _calendarByYear)
            {
                tmpOut.Add(kvp0.Key);
            }
            return tmpOut;
        }

        public Dictionary<int, List<string>> GetDictForAGivenYear(int year)
        {
            Dictionary<int,List<string>> tmpDict;
            // TryGetValue leaves the out value null on a miss, so an unknown year returns null; on
            // a hit the live inner dictionary is returned.
            _calendarByYear.TryGetValue(year, out tmpDict);
            return tmpDict;
        }


        #region IXmlSerializable Members

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            // Schema information comes from GetConstructionCalendarSchema through the
            // XmlSchemaProvider attribute, so this member is not used for it.
            throw new NotImplementedException("GetSchema is not implemented inside XmlSerialization");
        }

        void IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            // The element the reader is on wraps the Year elements: ConstructionCalendarCollection
            // in a project file, ConstructionCalendarRoot when serialized alone.
            if (reader.IsStartElement())
            {
                // An empty wrapper is consumed and leaves the calendar unchanged.
                if (reader.IsEmptyElement)
                {
                    reader.ReadStartElement();
                }
                else
                {
                    reader.ReadStartElement();
                    // The loop ends at the first child that is not a Year in _tns; the closing
                    // ReadEndElement then expects the wrapper's end tag.
                    while (reader.IsStartElement("Year", _tns)) //year
                    {
                        // Attributes are read before ReadStartElement moves the reader past the
                        // start tag.
                        string yearStr = reader.GetAttribute("year");
                        if (reader.IsEmptyElement)
                        {
                            // An empty Year element is consumed but adds nothing, so a year with
                            // no days is not restored.
                            reader.ReadStartElement();
                        }
                        else
                        {
                            reader.ReadStartElement();
                            Dictionary<int, List<string>> tmpDict = new Dictionary<int, List<string>>();
                            while (reader.IsStartElement("Day", _tns)) //day
                            {
                                string dayStr = reader.GetAttribute("day");
                                if (reader.IsEmptyElement)
                                {
                                    reader.ReadStartElement();
                                }
                                else
                                {
                                    reader.ReadStartElement();
                                    List<string> tmpList = new List<string>();
                                    // ReadElementContentAsString reads each key's text and
                                    // advances to the next sibling, which moves the loop forward.
                                    while (reader.IsStartElement("PhaseKey", _tns)) //pass list _projectPhase
                                    {
                                        tmpList.Add(reader.ReadElementContentAsString("PhaseKey", _tns));
                                    }
                                    reader.ReadEndElement();
                                    // Sorting on read keeps the same ascending order that
                                    // SetOneString maintains.
                                    tmpList.Sort();
                                    // Convert.ToInt32 turns a missing attribute into 0 and throws
                                    // on non-numeric text; a repeated day in one year makes
                                    // Dictionary.Add throw.
                                    tmpDict.Add(Convert.ToInt32(dayStr), tmpList);
                                }
                            }
                            reader.ReadEndElement();
                            // Years are added to whatever the calendar already holds, so a year
                            // that is already present makes Add throw.
                            _calendarByYear.Add(Convert.ToInt32(yearStr), tmpDict);
                        }
                    }
                    reader.ReadEndElement();
                }
            }
        }

        void IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            // The writer emits Year elements directly under the element the caller or serializer
            // opens, and ReadXml consumes that element.
            foreach (KeyValuePair<int, Dictionary<int, List<string>>> kvp0 in _calendarByYear)
            {
                // Each year becomes a Year element whose year attribute holds the key; an empty
                // day list gives an empty Day element, which ReadXml skips.
                writer.WriteStartElement("Year", _tns); // <year>
                writer.WriteAttributeString("year", kvp0.Key.ToString());
                foreach (KeyValuePair<int, List<string>> kvp1 in kvp0.Value) //<day>
                {
                    writer.WriteStartElement("Day", _tns);
                    writer.WriteAttributeString("day", kvp1.Key.ToString());
                    foreach (string str in kvp1.Value)
                    {
                        writer.WriteStartElement("PhaseKey",_tns);
                        writer.WriteValue(str);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        #endregion

        /// <summary>
        /// The Year, Day and PhaseKey structure that WriteXml produces.
        /// </summary>
        public static XmlSchema Schema
        {
            get
            {
                string tns = "http://urbemis.com/schemas/urbemis9";
                string xsd = "http://www.w3.org/2001/XMLSchema";
                // A new schema object is built on every access.
                XmlSchema schema = new XmlSchema();
                schema.TargetNamespace = tns;
                // Qualified form puts nested Year, Day and PhaseKey elements in the target
                // namespace, which matches the namespaced names WriteXml uses.
                schema.ElementFormDefault = XmlSchemaForm.Qualified;

                XmlSchemaElement elem0 = new XmlSchemaElement();
                elem0.Name = "ConstructionCalendarRoot";
                elem0.SchemaTypeName = new XmlQualifiedName("ConstructionCalendarType", tns);
                schema.Items.Add(elem0);

                XmlSchemaComplexType type0 = new XmlSchemaComplexType();
                type0.Name = "ConstructionCalendarType";
                schema.Items.Add(type0);
    
                XmlSchemaSequence seq0 = new XmlSchemaSequence();
                type0.Particle = seq0;

                // Year repeats zero or more times, so an empty calendar is valid.
                XmlSchemaElement elem1 = new XmlSchemaElement();
                elem1.Name = "Year";
                elem1.MinOccurs = 0;
                elem1.MaxOccursString = "unbounded";
                seq0.Items.Add(elem1);
                XmlSchemaComplexType type1 = new XmlSchemaComplexType();
                elem1.SchemaType = type1;
                XmlSchemaSequence seq1 = new XmlSchemaSequence();
                type1.Particle = seq1;
                XmlSchemaAttribute attr1 = new XmlSchemaAttribute();
                attr1.Name = "year";
                attr1.SchemaTypeName = new XmlQualifiedName("int", xsd);
                type1.Attributes.Add(attr1);

                // Day is nested inside the Year type's sequence and carries an int day attribute,
                // which mirrors the year level.
                XmlSchemaElement elem2 = new XmlSchemaElement();
                elem2.Name = "Day";
                elem2.MinOccurs = 0;
                elem2.MaxOccursString = "unbounded";
                seq1.Items.Add(elem2);
                XmlSchemaComplexType type2 = new XmlSchemaComplexType();
                elem2.SchemaType = type2;
                XmlSchemaSequence seq2 = new XmlSchemaSequence();
                type2.Particle = seq2;
                XmlSchemaAttribute attr2 = new XmlSchemaAttribute();
                attr2.Name = "day";
                attr2.SchemaTypeName = new XmlQualifiedName("int", xsd);
                type2.Attributes.Add(attr2);

                // PhaseKey holds plain string content and may repeat zero or more times within a
                // Day.
                XmlSchemaElement elem3 = new XmlSchemaElement();
                elem3.Name = "PhaseKey";
                elem3.SchemaTypeName = new XmlQualifiedName("string", xsd);
                elem3.MinOccurs = 0;
                elem3.MaxOccursString = "unbounded";
                seq2.Items.Add(elem3);

                return schema;
            }
        }

        public static XmlSchemaComplexType GetConstructionCalendarSchema(XmlSchemaSet xs)
        {
            XmlSchema schema = Schema;

            // Registers the schema with the serializer's set; the type is then looked up by the
            // same qualified name that Schema gives it.
            xs.Add(schema);
            return (XmlSchemaComplexType)schema.SchemaTypes[new XmlQualifiedName("ConstructionCalendarType", "http://urbemis.com/schemas/urbemis9")];
        }

    }
}
