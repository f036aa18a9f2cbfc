/*
 * Holds one phase's off-road equipment rows and the mitigation measures tied to them, and converts
 * both to and from XML by hand. Each type writes only its child elements but reads its own wrapper
 * tag, so the wrapper is written by whoever owns the item: WriteEquipAndMit does this for
 * Equipment and Mitigation, and the mitigation writer does it for Measure. Equipment rows and "OF"
 * mitigation entries are linked only by equal OrderForDisplay values. HookEquipAndMit adds a
 * missing entry for each row from a default list, and UnHookEquipAndMit removes those entries
 * again. Copying a mitigation entry also copies its measures, so a copy can be switched on or off
 * without touching the original.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// One row of off-road equipment of a phase or a named list.
    /// </summary>
    [Serializable()]
    public class ConstructionEquipment : IXmlSerializable
    {
        /// <summary>
        /// Namespace that every child element is written under and must carry when read. The same
        /// text is repeated in each type here and in ReadEquipAndMit, so a change must be made in
        /// all of them.
        /// </summary>
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _equipmentType = string.Empty;
        private int _orderForDisplay;
        private float _horsepower;
        private float _loadFactor;
        private float _hoursPerDay;
        private int _equipmentAmount;
        private int _equipmentFromLanduse;
        private bool _resetWithLanduse;
        private int _equipmentYear;
        private int _yearLastRebuilt;
        private float _hoursAfterRebuild;

        public string EquipmentType
        {
            get { return _equipmentType; }
            set { _equipmentType = value; }
        }
        public int OrderForDisplay
        {
            get { return _orderForDisplay; }
            set { _orderForDisplay = value; }
        }
        public float Horsepower
        {
            get { return _horsepower; }
            set { _horsepower = value; }
        }
        public float LoadFactor
        {
            get { return _loadFactor; }
            set { _loadFactor = value; }
        }
        public float HoursPerDay
        {
            get { return _hoursPerDay; }
            set { _hoursPerDay = value; }
        }
        public int EquipmentAmount
        {
            get { return _equipmentAmount; }
            set { _equipmentAmount = value; }
        }
        public int EquipmentFromLanduse
        {
            get { return _equipmentFromLanduse; }
            set { _equipmentFromLanduse = value; }
        }
        public bool ResetWithLanduse
        {
            get { return _resetWithLanduse; }
            set { _resetWithLanduse = value; }
        }
        public int EquipmentYear
        {
            get { return _equipmentYear; }
            set { _equipmentYear = value; }
        }
        public int YearLastRebuilt
        {
            get { return _yearLastRebuilt; }
            set { _yearLastRebuilt = value; }
        }
        public float HoursAfterRebuild
        {
            get { return _hoursAfterRebuild; }
            set { _hoursAfterRebuild = value; }
        }

        /// <summary>
        /// Every field is a value type or a string, so the member-wise clone shares nothing that
        /// can change, and the copy can be edited on its own.
        /// </summary>
        public ConstructionEquipment ShallowCopy()
        {
            return (ConstructionEquipment)this.MemberwiseClone();
        }

        #region IXmlSerializable Members
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The caller has the reader on this object's own element; its start and end tags are
        /// consumed here, and the values must come in the order WriteXml writes them.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Moves past this object's own start tag. Each ReadElementContentAs call then checks
            // the local name and namespace and throws an XmlException if the next element differs,
            // so a missing or renamed field fails the whole read.
            reader.ReadStartElement();
            _equipmentType = reader.ReadElementContentAsString("EquipmentType", _tns);
            _orderForDisplay = reader.ReadElementContentAsInt("OrderForDisplay", _tns);
            _horsepower = reader.ReadElementContentAsFloat("Horsepower", _tns);
            _loadFactor = reader.ReadElementContentAsFloat("LoadFactor", _tns);
            _hoursPerDay = reader.ReadElementContentAsFloat("HoursPerDay", _tns);
            _equipmentAmount = reader.ReadElementContentAsInt("EquipmentAmount", _tns);
            _equipmentFromLanduse = reader.ReadElementContentAsInt("EquipmentFromLanduse", _tns);
            _resetWithLanduse = reader.ReadElementContentAsBoolean("ResetWithLanduse", _tns);
            _equipmentYear = reader.ReadElementContentAsInt("EquipmentYear", _tns);
            _yearLastRebuilt = reader.ReadElementContentAsInt("YearLastRebuilt", _tns);
            _hoursAfterRebuild = reader.ReadElementContentAsFloat("HoursAfterRebuild", _tns);
            // Consumes the wrapper's closing tag, leaving the reader on the next sibling;
            // ReadEquipAndMit's loop then tests that sibling for another Equipment.
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Writes only the child elements; WriteEquipAndMit opens and closes the enclosing
            // Equipment tag. WriteValue puts numbers and booleans in XML schema form, which is the
            // form the ReadElementContentAs calls parse back.
            writer.WriteStartElement("EquipmentType", _tns);
            writer.WriteValue(_equipmentType);
            writer.WriteEndElement();
            writer.WriteStartElement("OrderForDisplay", _tns);
            writer.WriteValue(_orderForDisplay);
            writer.WriteEndElement();
            writer.WriteStartElement("Horsepower", _tns);
            writer.WriteValue(_horsepower);
            writer.WriteEndElement();
            writer.WriteStartElement("LoadFactor", _tns);
            writer.WriteValue(_loadFactor);
            writer.WriteEndElement();
            writer.WriteStartElement("HoursPerDay", _tns);
            writer.WriteValue(_hoursPerDay);
            writer.WriteEndElement();
            writer.WriteStartElement("EquipmentAmount", _tns);
            writer.WriteValue(_equipmentAmount);
            writer.WriteEndElement();
            writer.WriteStartElement("EquipmentFromLanduse", _tns);
            writer.WriteValue(_equipmentFromLanduse);
            writer.WriteEndElement();
            writer.WriteStartElement("ResetWithLanduse", _tns);
            writer.WriteValue(_resetWithLanduse);
            writer.WriteEndElement();
            writer.WriteStartElement("EquipmentYear", _tns);
            writer.WriteValue(_equipmentYear);
            writer.WriteEndElement();
            writer.WriteStartElement("YearLastRebuilt", _tns);
            writer.WriteValue(_yearLastRebuilt);
            writer.WriteEndElement();
            writer.WriteStartElement("HoursAfterRebuild", _tns);
            writer.WriteValue(_hoursAfterRebuild);
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// The measures of one group: "OF" measures belong to the equipment row of the same OrderForDisplay;
    /// other groups cut a phase's dust.
    /// </summary>
    [Serializable()]
    public class ConstructionMitigation : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        /// <summary>
        /// Compared to "OF" with plain case-sensitive string equality in the hook methods, so a
        /// value such as "of" is never matched as an equipment entry.
        /// </summary>
        private string _groupID = string.Empty;
        /// <summary>
        /// For "OF" entries this is the key that pairs the entry with the equipment row of the same
        /// OrderForDisplay.
        /// </summary>
        private int _orderForDisplay;
        private List<ConstructionMitMeasure> _measures = new List<ConstructionMitMeasure>();

        public string GroupID
        {
            get { return _groupID; }
            set { _groupID = value; }
        }
        public int OrderForDisplay
        {
            get { return _orderForDisplay; }
            set { _orderForDisplay = value; }
        }
        public List<ConstructionMitMeasure> Measures
        {
            get { return _measures; }
            set { _measures = value; }
        }

        /// <summary>
        /// The copy gets its own list of copied measures, so switching a measure of one phase leaves
        /// the named list it came from, and the other phases, alone.
        /// </summary>
        public ConstructionMitigation ShallowCopy()
        {
            // The clone starts out sharing this object's _measures list. Replacing it before the
            // loop keeps the Add calls below off the original list.
            ConstructionMitigation copy = (ConstructionMitigation)this.MemberwiseClone();
            copy._measures = new List<ConstructionMitMeasure>();
            foreach (ConstructionMitMeasure m in _measures)
            {
                copy._measures.Add(m.ShallowCopy());
            }
            return copy;
        }

        /// <summary>
        /// Gives every equipment row an "OF" entry of its OrderForDisplay where mit has none. The
        /// new entry gets its own copies of the measures of defaultMit.
        /// </summary>
        public static void HookEquipAndMit(List<ConstructionEquipment> equip, List<ConstructionMitigation> mit,
            List<ConstructionMitigation> defaultMit)
        {
            // Example: rows with OrderForDisplay 1, 2 and 2, and mit holding only an "OF" entry
            // for 1, produce one new entry for 2. The second row of order 2 finds the entry just
            // added, so no duplicate is made.
            foreach (ConstructionEquipment e in equip)
            {
                // Entries of other groups never count here, even when their OrderForDisplay
                // matches.
                if (!mit.Exists(delegate(ConstructionMitigation p)
                    { return p.GroupID == "OF" && p.OrderForDisplay == e.OrderForDisplay; }))
                {
                    ConstructionMitigation newMit = new ConstructionMitigation();
                    newMit.GroupID = "OF";
                    newMit.OrderForDisplay = e.OrderForDisplay;
                    // Measures of all default groups are flattened into the one new entry. Default
                    // groups of 3 and 2 measures give it 5 measures; an empty defaultMit gives an
                    // entry with none.
                    foreach (ConstructionMitigation d in defaultMit)
                    {
                        foreach (ConstructionMitMeasure m in d.Measures)
                        {
                            newMit.Measures.Add(m.ShallowCopy());
                        }
                    }
                    // Appended at the end of mit, so new entries follow the existing ones in list
                    // order.
                    mit.Add(newMit);
                }
            }
        }
        /// <summary>
        /// Reads a phase's EquipmentCollection and MitigationCollection, as WriteEquipAndMit writes
        /// them.
        /// </summary>
        public static void ReadEquipAndMit(XmlReader reader, List<ConstructionEquipment> equip, List<ConstructionMitigation> mit)
        {
            // Same namespace text as _tns. The collection elements are matched against it, while
            // the writer below relies on the default namespace in scope for these names.
            string tns = "http://urbemis.com/schemas/urbemis9";
            // Each collection is optional; if its element is absent the list is left as passed in.
            // Items are appended to whatever the lists already hold.
            if (reader.IsStartElement("EquipmentCollection", tns))
            {
                // For an empty EquipmentCollection, which the writer emits as a self-closing tag,
                // this one call moves past the whole element. That is why ReadEndElement is called
                // only when at least one Equipment was found.
                reader.ReadStartElement();
                if (reader.IsStartElement("Equipment", tns))
                {
                    // Each item's ReadXml consumes its own Equipment start and end tags, which
                    // leaves the reader on the next sibling for this test.
                    while (reader.IsStartElement("Equipment", tns))
                    {
                        ConstructionEquipment item = new ConstructionEquipment();
                        ((IXmlSerializable)item).ReadXml(reader);
                        equip.Add(item);
                    }
                    // Closes EquipmentCollection, leaving the reader on whatever follows; that is
                    // then tested for MitigationCollection.
                    reader.ReadEndElement();
                }
            }
            // Follows the same pattern as the equipment block, including an empty collection being
            // passed by ReadStartElement alone.
            if (reader.IsStartElement("MitigationCollection", tns))
            {
                reader.ReadStartElement();
                if (reader.IsStartElement("Mitigation", tns))
                {
                    while (reader.IsStartElement("Mitigation", tns))
                    {
                        ConstructionMitigation item = new ConstructionMitigation();
                        ((IXmlSerializable)item).ReadXml(reader);
                        mit.Add(item);
                    }
                    reader.ReadEndElement();
                }
            }
        }
        public static void WriteEquipAndMit(XmlWriter writer, List<ConstructionEquipment> equip, List<ConstructionMitigation> mit)
        {
            // No namespace argument is given, so these elements take the default namespace in
            // scope, which must be the tns namespace for ReadEquipAndMit's IsStartElement checks
            // to find them. An empty list still writes the collection element, as a self-closing
            // tag.
            writer.WriteStartElement("EquipmentCollection");
            foreach (ConstructionEquipment item in equip)
            {
                // The Equipment wrapper is written here because the item's WriteXml writes only
                // its fields.
                writer.WriteStartElement("Equipment");
                ((IXmlSerializable)item).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("MitigationCollection");
            foreach (ConstructionMitigation item in mit)
            {
                writer.WriteStartElement("Mitigation");
                ((IXmlSerializable)item).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Removes the "OF" entries that belong to the rows of equip.
        /// </summary>
        public static void UnHookEquipAndMit(List<ConstructionEquipment> equip, List<ConstructionMitigation> mit)
        {
            // Example: with equip rows of order 1 and 3, mit entries OF/1, OF/2, OF/3 and a non-OF
            // entry of order 1 leave only OF/2 and the non-OF entry. Every matching "OF" entry is
            // removed, including one that existed before HookEquipAndMit ran, along with the
            // settings of its measures.
            mit.RemoveAll(delegate(ConstructionMitigation p)
            {
                return p.GroupID == "OF" && equip.Exists(delegate(ConstructionEquipment e)
                    { return e.OrderForDisplay == p.OrderForDisplay; });
            });
        }

        #region IXmlSerializable Members
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The caller has the reader on this object's own element; its start and end tags are
        /// consumed here, and the values must come in the order WriteXml writes them.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            _groupID = reader.ReadElementContentAsString("GroupID", _tns);
            _orderForDisplay = reader.ReadElementContentAsInt("OrderForDisplay", _tns);
            // MeasureCollection is optional and handled like the collections in ReadEquipAndMit.
            // An empty one is written self-closing and passed by ReadStartElement alone, so
            // ReadEndElement follows only when a Measure was read.
            if (reader.IsStartElement("MeasureCollection", _tns))
            {
                reader.ReadStartElement();
                if (reader.IsStartElement("Measure", _tns))
                {
                    while (reader.IsStartElement("Measure", _tns))
                    {
                        ConstructionMitMeasure item = new ConstructionMitMeasure();
                        ((IXmlSerializable)item).ReadXml(reader);
                        // Appended to _measures, which already exists from the field initializer.
                        _measures.Add(item);
                    }
                    reader.ReadEndElement();
                }
            }
            // Closes this entry's own wrapper element, leaving the reader on the next Mitigation
            // or on the end of the collection.
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("GroupID", _tns);
            writer.WriteValue(_groupID);
            writer.WriteEndElement();
            writer.WriteStartElement("OrderForDisplay", _tns);
            writer.WriteValue(_orderForDisplay);
            writer.WriteEndElement();
            // No namespace argument is given, so MeasureCollection and Measure take the default
            // namespace in scope, which the reader expects to be _tns.
            writer.WriteStartElement("MeasureCollection");
            foreach (ConstructionMitMeasure item in _measures)
            {
                writer.WriteStartElement("Measure");
                ((IXmlSerializable)item).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// One measure: on or off and the percents it cuts from NOX, PM10 and PM25.
    /// </summary>
    [Serializable()]
    public class ConstructionMitMeasure : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _description = string.Empty;
        private bool _measureON;
        private double _nox;
        private double _pm10;
        private double _pm25;

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public bool MeasureON
        {
            get { return _measureON; }
            set { _measureON = value; }
        }
        public double NOX
        {
            get { return _nox; }
            set { _nox = value; }
        }
        public double PM10
        {
            get { return _pm10; }
            set { _pm10 = value; }
        }
        public double PM25
        {
            get { return _pm25; }
            set { _pm25 = value; }
        }

        /// <summary>
        /// All fields are value types or a string, so the member-wise clone is an independent copy;
        /// ConstructionMitigation.ShallowCopy and HookEquipAndMit rely on that.
        /// </summary>
        public ConstructionMitMeasure ShallowCopy()
        {
            return (ConstructionMitMeasure)this.MemberwiseClone();
        }

        #region IXmlSerializable Members
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The caller has the reader on this object's own element; its start and end tags are
        /// consumed here, and the values must come in the order WriteXml writes them.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            _description = reader.ReadElementContentAsString("Description", _tns);
            _measureON = reader.ReadElementContentAsBoolean("MeasureON", _tns);
            _nox = reader.ReadElementContentAsDouble("NOX", _tns);
            _pm10 = reader.ReadElementContentAsDouble("PM10", _tns);
            _pm25 = reader.ReadElementContentAsDouble("PM25", _tns);
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the child elements; ConstructionMitigation.WriteXml writes the Measure
        /// wrapper around them.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Description", _tns);
            writer.WriteValue(_description);
            writer.WriteEndElement();
            writer.WriteStartElement("MeasureON", _tns);
            writer.WriteValue(_measureON);
            writer.WriteEndElement();
            writer.WriteStartElement("NOX", _tns);
            writer.WriteValue(_nox);
            writer.WriteEndElement();
            writer.WriteStartElement("PM10", _tns);
            writer.WriteValue(_pm10);
            writer.WriteEndElement();
            writer.WriteStartElement("PM25", _tns);
            writer.WriteValue(_pm25);
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// One entry of the mitigation drop-down: a measure's description and its percents.
    /// </summary>
    [Serializable()]
    public class ConstructionMitMeasureDropDown : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _description = string.Empty;
        private double _nox;
        private double _pm10;
        private double _pm25;

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public double NOX
        {
            get { return _nox; }
            set { _nox = value; }
        }
        public double PM10
        {
            get { return _pm10; }
            set { _pm10 = value; }
        }
        public double PM25
        {
            get { return _pm25; }
            set { _pm25 = value; }
        }

        #region IXmlSerializable Members
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The caller has the reader on this object's own element; its start and end tags are
        /// consumed here, and the values must come in the order WriteXml writes them.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Same layout as ConstructionMitMeasure minus MeasureON, so the two cannot read each
            // other's XML. This reader would meet MeasureON where it expects NOX and throw.
            reader.ReadStartElement();
            _description = reader.ReadElementContentAsString("Description", _tns);
            _nox = reader.ReadElementContentAsDouble("NOX", _tns);
            _pm10 = reader.ReadElementContentAsDouble("PM10", _tns);
            _pm25 = reader.ReadElementContentAsDouble("PM25", _tns);
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the child elements; the caller writes the enclosing element.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Description", _tns);
            writer.WriteValue(_description);
            writer.WriteEndElement();
            writer.WriteStartElement("NOX", _tns);
            writer.WriteValue(_nox);
            writer.WriteEndElement();
            writer.WriteStartElement("PM10", _tns);
            writer.WriteValue(_pm10);
            writer.WriteEndElement();
            writer.WriteStartElement("PM25", _tns);
            writer.WriteValue(_pm25);
            writer.WriteEndElement();
        }
        #endregion
    }
}
