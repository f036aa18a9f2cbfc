/*
 * Describes when a construction phase runs and which equipment it names, and saves these as XML.
 * PhaseKey is never saved: CalculateKey rebuilds it from the two dates, and ReadXml calls it once
 * both dates are read. PhaseTypeKey joins the type to that key. Changing the named equipment
 * through CheckIfNewNamedEquip raises a flag that GetNEFlag reports and that stays raised until
 * SetNEFlagOFF is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// When and how a phase runs. PhaseKey is the start and end date as MMddyyyyMMddyyyy.
    /// </summary>
    [Serializable()]
    public class ConstructionPhaseSetting : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _phaseType = string.Empty;
        /// <summary>
        /// Sixteen digits, start date then end date, each eight digits.
        /// </summary>
        private string _phaseKey = string.Empty;
        /// <summary>
        /// The XML methods here neither write nor read this value.
        /// </summary>
        private string _phaseHoldTypeKey = string.Empty;
        private DateTime _startDate;
        private DateTime _endDate;
        private int _workDaysPerWeek;
        private string _phaseDesc = string.Empty;
        private string _namedEquipment = string.Empty;
        /// <summary>
        /// Not saved. ReadXml sets _namedEquipment directly, so a load never raises this flag.
        /// </summary>
        private bool _newNamedEquip = false;

        public string PhaseType
        {
            get { return _phaseType; }
            set { _phaseType = value; }
        }
        public string PhaseKey
        {
            get { return _phaseKey; }
            set { _phaseKey = value; }
        }
        public string PhaseHoldTypeKey
        {
            get { return _phaseHoldTypeKey; }
            set { _phaseHoldTypeKey = value; }
        }
        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }
        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }
        public int WorkDaysPerWeek
        {
            get { return _workDaysPerWeek; }
            set { _workDaysPerWeek = value; }
        }
        public string PhaseDesc
        {
            get { return _phaseDesc; }
            set { _phaseDesc = value; }
        }
        public string NamedEquipment
        {
            get { return _namedEquipment; }
            set { _namedEquipment = value; }
        }

        /// <summary>
        /// Every field is a string, DateTime, int or bool, so the copy can be changed without
        /// affecting the original.
        /// </summary>
        public ConstructionPhaseSetting ShallowCopy()
        {
            return (ConstructionPhaseSetting)this.MemberwiseClone();
        }

        /// <summary>
        /// PhaseType and PhaseKey joined by a colon, the key of the phase's setting in Construction.
        /// </summary>
        public string PhaseTypeKey
        {
            // If PhaseKey has not been calculated yet, the result is the type followed by a bare
            // colon.
            get { return _phaseType + ":" + _phaseKey; }
        }

        /// <summary>
        /// Sets PhaseKey from the dates: start and end as MMddyyyyMMddyyyy.
        /// </summary>
        public void CalculateKey()
        {
            // The invariant culture keeps Gregorian years and Western digits, so the key's layout
            // is the same under every UI culture.
            _phaseKey = _startDate.ToString("MMddyyyy", CultureInfo.InvariantCulture) +
                _endDate.ToString("MMddyyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Takes a named equipment list and raises the flag when it differs from the current one.
        /// </summary>
        public void CheckIfNewNamedEquip(string namedEquipment)
        {
            // This is an ordinal string comparison. An equal value leaves the flag as it is and
            // does not clear it.
            if (namedEquipment != _namedEquipment)
            {
                _namedEquipment = namedEquipment;
                _newNamedEquip = true;
            }
        }

        public bool GetNEFlag()
        {
            return _newNamedEquip;
        }

        public void SetNEFlagOFF()
        {
            _newNamedEquip = false;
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
            _phaseType = reader.ReadElementContentAsString("PhaseType", _tns);
            _startDate = reader.ReadElementContentAsDateTime("StartDate", _tns);
            _endDate = reader.ReadElementContentAsDateTime("EndDate", _tns);
            _workDaysPerWeek = reader.ReadElementContentAsInt("WorkDaysPerWeek", _tns);
            _phaseDesc = reader.ReadElementContentAsString("PhaseDesc", _tns);
            _namedEquipment = reader.ReadElementContentAsString("NamedEquipment", _tns);
            // This must run after both dates have been read, because the saved XML carries no key.
            CalculateKey();
            reader.ReadEndElement();
        }

        /// <summary>
        /// The element order here must stay the same as in ReadXml. PhaseKey is left out because
        /// reading rebuilds it from the dates.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("PhaseType", _tns);
            writer.WriteValue(_phaseType);
            writer.WriteEndElement();
            writer.WriteStartElement("StartDate", _tns);
            writer.WriteValue(_startDate);
            writer.WriteEndElement();
            writer.WriteStartElement("EndDate", _tns);
            writer.WriteValue(_endDate);
            writer.WriteEndElement();
            writer.WriteStartElement("WorkDaysPerWeek", _tns);
            writer.WriteValue(_workDaysPerWeek);
            writer.WriteEndElement();
            writer.WriteStartElement("PhaseDesc", _tns);
            writer.WriteValue(_phaseDesc);
            writer.WriteEndElement();
            writer.WriteStartElement("NamedEquipment", _tns);
            writer.WriteValue(_namedEquipment);
            writer.WriteEndElement();
        }
        #endregion
    }
}
