using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// The vehicle-operation inputs of a project.
    /// </summary>
    [Serializable()]
    public class Operational : BizBase, IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private OperationalYear _operationalYear = new OperationalYear();
        private OperationalTemperatures _temperatures = new OperationalTemperatures();
        private string _urbanRural = string.Empty;
        private List<OperationalTripChar> _tripChar = new List<OperationalTripChar>();
        private List<OperationalVehicle> _vehicles = new List<OperationalVehicle>();
        private List<OperationalMitigation> _resMitigation = new List<OperationalMitigation>();
        private List<OperationalMitigation> _nonResMitigation = new List<OperationalMitigation>();

        public OperationalYear OperationalYear
        {
            get { return _operationalYear; }
            set { _operationalYear = value; }
        }
        public OperationalTemperatures Temperatures
        {
            get { return _temperatures; }
            set { _temperatures = value; }
        }
        public string UrbanRural
        {
            get { return _urbanRural; }
            set { _urbanRural = value; }
        }
        public List<OperationalTripChar> TripChar
        {
            get { return _tripChar; }
            set { _tripChar = value; }
        }
        public List<OperationalVehicle> Vehicles
        {
            get { return _vehicles; }
            set { _vehicles = value; }
        }
        public List<OperationalMitigation> ResMitigation
        {
            get { return _resMitigation; }
            set { _resMitigation = value; }
        }
        public List<OperationalMitigation> NonResMitigation
        {
            get { return _nonResMitigation; }
            set { _nonResMitigation = value; }
        }

        public Operational()
        {
            this.BizObjectState = BizObjectStateEnum.unchanged;
        }

        /// <summary>
        /// Fills the vehicle lists of openedProject.Output; defaultFile gives the baseline of the
        /// changes-to-defaults report.
        /// </summary>
        public void CalcEmissions(Project openedProject, Project defaultFile)
        {
            throw new NotImplementedException("Vehicle emissions: issue 5");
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
            if (reader.IsStartElement("OperationalYear", _tns))
            {
                ((IXmlSerializable)_operationalYear).ReadXml(reader);
            }
            if (reader.IsStartElement("Temperatures", _tns))
            {
                ((IXmlSerializable)_temperatures).ReadXml(reader);
            }
            _urbanRural = reader.ReadElementContentAsString("UrbanRural", _tns);
            if (reader.IsStartElement("TripCharCollection", _tns))
            {
                reader.ReadStartElement();
                if (reader.IsStartElement("TripChar", _tns))
                {
                    while (reader.IsStartElement("TripChar", _tns))
                    {
                        OperationalTripChar item = new OperationalTripChar();
                        ((IXmlSerializable)item).ReadXml(reader);
                        _tripChar.Add(item);
                    }
                    reader.ReadEndElement();
                }
            }
            if (reader.IsStartElement("VehicleCollection", _tns))
            {
                reader.ReadStartElement();
                if (reader.IsStartElement("Vehicle", _tns))
                {
                    while (reader.IsStartElement("Vehicle", _tns))
                    {
                        OperationalVehicle item = new OperationalVehicle();
                        ((IXmlSerializable)item).ReadXml(reader);
                        _vehicles.Add(item);
                    }
                    reader.ReadEndElement();
                }
            }
            if (reader.IsStartElement("ResMitigationCollection", _tns))
            {
                reader.ReadStartElement();
                if (reader.IsStartElement("Mitigation", _tns))
                {
                    while (reader.IsStartElement("Mitigation", _tns))
                    {
                        OperationalMitigation item = new OperationalMitigation();
                        ((IXmlSerializable)item).ReadXml(reader);
                        _resMitigation.Add(item);
                    }
                    reader.ReadEndElement();
                }
            }
            if (reader.IsStartElement("NonResMitigationCollection", _tns))
            {
                reader.ReadStartElement();
                if (reader.IsStartElement("Mitigation", _tns))
                {
                    while (reader.IsStartElement("Mitigation", _tns))
                    {
                        OperationalMitigation item = new OperationalMitigation();
                        ((IXmlSerializable)item).ReadXml(reader);
                        _nonResMitigation.Add(item);
                    }
                    reader.ReadEndElement();
                }
            }
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("OperationalYear");
            ((IXmlSerializable)_operationalYear).WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("Temperatures");
            ((IXmlSerializable)_temperatures).WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("UrbanRural", _tns);
            writer.WriteValue(_urbanRural);
            writer.WriteEndElement();
            writer.WriteStartElement("TripCharCollection");
            foreach (OperationalTripChar item in _tripChar)
            {
                writer.WriteStartElement("TripChar");
                ((IXmlSerializable)item).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("VehicleCollection");
            foreach (OperationalVehicle item in _vehicles)
            {
                writer.WriteStartElement("Vehicle");
                ((IXmlSerializable)item).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("ResMitigationCollection");
            foreach (OperationalMitigation item in _resMitigation)
            {
                writer.WriteStartElement("Mitigation");
                ((IXmlSerializable)item).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("NonResMitigationCollection");
            foreach (OperationalMitigation item in _nonResMitigation)
            {
                writer.WriteStartElement("Mitigation");
                ((IXmlSerializable)item).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        #endregion
    }

    [Serializable()]
    public class OperationalYear : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _targetYear = string.Empty;

        public string TargetYear
        {
            get { return _targetYear; }
            set { _targetYear = value; }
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
            _targetYear = reader.ReadElementContentAsString("TargetYear", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("TargetYear", _tns);
            writer.WriteValue(_targetYear);
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Ambient temperatures, as the factor tables name them.
    /// </summary>
    [Serializable()]
    public class OperationalTemperatures : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _ambientSummer = string.Empty;
        private string _ambientWinter = string.Empty;
        private string _ambientAnnual = string.Empty;

        public string AmbientSummer
        {
            get { return _ambientSummer; }
            set { _ambientSummer = value; }
        }
        public string AmbientWinter
        {
            get { return _ambientWinter; }
            set { _ambientWinter = value; }
        }
        public string AmbientAnnual
        {
            get { return _ambientAnnual; }
            set { _ambientAnnual = value; }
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
            _ambientSummer = reader.ReadElementContentAsString("AmbientSummer", _tns);
            _ambientWinter = reader.ReadElementContentAsString("AmbientWinter", _tns);
            _ambientAnnual = reader.ReadElementContentAsString("AmbientAnnual", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("AmbientSummer", _tns);
            writer.WriteValue(_ambientSummer);
            writer.WriteEndElement();
            writer.WriteStartElement("AmbientWinter", _tns);
            writer.WriteValue(_ambientWinter);
            writer.WriteEndElement();
            writer.WriteStartElement("AmbientAnnual", _tns);
            writer.WriteValue(_ambientAnnual);
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// One trip type (SortNum 0 to 5: home-work, home-shop, home-other, commute, non-work, customer).
    /// </summary>
    [Serializable()]
    public class OperationalTripChar : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private int _sortNum;
        private string _description = string.Empty;
        private float _lengthUrban;
        private float _lengthRural;
        private int _avgSpeed;
        private float _percentTrips;

        public int SortNum
        {
            get { return _sortNum; }
            set { _sortNum = value; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public float LengthUrban
        {
            get { return _lengthUrban; }
            set { _lengthUrban = value; }
        }
        public float LengthRural
        {
            get { return _lengthRural; }
            set { _lengthRural = value; }
        }
        public int AvgSpeed
        {
            get { return _avgSpeed; }
            set { _avgSpeed = value; }
        }
        public float PercentTrips
        {
            get { return _percentTrips; }
            set { _percentTrips = value; }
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
            _sortNum = reader.ReadElementContentAsInt("SortNum", _tns);
            _description = reader.ReadElementContentAsString("Description", _tns);
            _lengthUrban = reader.ReadElementContentAsFloat("LengthUrban", _tns);
            _lengthRural = reader.ReadElementContentAsFloat("LengthRural", _tns);
            _avgSpeed = reader.ReadElementContentAsInt("AvgSpeed", _tns);
            _percentTrips = reader.ReadElementContentAsFloat("PercentTrips", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("SortNum", _tns);
            writer.WriteValue(_sortNum);
            writer.WriteEndElement();
            writer.WriteStartElement("Description", _tns);
            writer.WriteValue(_description);
            writer.WriteEndElement();
            writer.WriteStartElement("LengthUrban", _tns);
            writer.WriteValue(_lengthUrban);
            writer.WriteEndElement();
            writer.WriteStartElement("LengthRural", _tns);
            writer.WriteValue(_lengthRural);
            writer.WriteEndElement();
            writer.WriteStartElement("AvgSpeed", _tns);
            writer.WriteValue(_avgSpeed);
            writer.WriteEndElement();
            writer.WriteStartElement("PercentTrips", _tns);
            writer.WriteValue(_percentTrips);
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// One vehicle type of the fleet, in the factor tables' order: percent of the fleet and its
    /// non-catalyst, catalyst and diesel percents.
    /// </summary>
    [Serializable()]
    public class OperationalVehicle : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _description = string.Empty;
        private float _percentType;
        private float _nonCatalyst;
        private float _catalyst;
        private float _diesel;

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public float PercentType
        {
            get { return _percentType; }
            set { _percentType = value; }
        }
        public float NonCatalyst
        {
            get { return _nonCatalyst; }
            set { _nonCatalyst = value; }
        }
        public float Catalyst
        {
            get { return _catalyst; }
            set { _catalyst = value; }
        }
        public float Diesel
        {
            get { return _diesel; }
            set { _diesel = value; }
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
            _percentType = reader.ReadElementContentAsFloat("PercentType", _tns);
            _nonCatalyst = reader.ReadElementContentAsFloat("NonCatalyst", _tns);
            _catalyst = reader.ReadElementContentAsFloat("Catalyst", _tns);
            _diesel = reader.ReadElementContentAsFloat("Diesel", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Description", _tns);
            writer.WriteValue(_description);
            writer.WriteEndElement();
            writer.WriteStartElement("PercentType", _tns);
            writer.WriteValue(_percentType);
            writer.WriteEndElement();
            writer.WriteStartElement("NonCatalyst", _tns);
            writer.WriteValue(_nonCatalyst);
            writer.WriteEndElement();
            writer.WriteStartElement("Catalyst", _tns);
            writer.WriteValue(_catalyst);
            writer.WriteEndElement();
            writer.WriteStartElement("Diesel", _tns);
            writer.WriteValue(_diesel);
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// One trip-reduction measure: on or off and the percent fewer trips.
    /// </summary>
    [Serializable()]
    public class OperationalMitigation : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _description = string.Empty;
        private bool _measureOn;
        private float _percentReduction;

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public bool MeasureOn
        {
            get { return _measureOn; }
            set { _measureOn = value; }
        }
        public float PercentReduction
        {
            get { return _percentReduction; }
            set { _percentReduction = value; }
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
            _measureOn = reader.ReadElementContentAsBoolean("MeasureOn", _tns);
            _percentReduction = reader.ReadElementContentAsFloat("PercentReduction", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Description", _tns);
            writer.WriteValue(_description);
            writer.WriteEndElement();
            writer.WriteStartElement("MeasureOn", _tns);
            writer.WriteValue(_measureOn);
            writer.WriteEndElement();
            writer.WriteStartElement("PercentReduction", _tns);
            writer.WriteValue(_percentReduction);
            writer.WriteEndElement();
        }
        #endregion
    }
}
