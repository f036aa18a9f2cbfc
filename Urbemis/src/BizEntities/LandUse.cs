/*
 * Holds one land use of a project and reads and writes it as seven namespaced XML elements in one
 * fixed order. CalcSqFt is static and uses no field: it turns an amount in one of seven unit types
 * into square feet, and for some unit types the factor depends on the land-use key.
 * Operational.CalcEmissions reads the key, trip rate and unit amount of each land use to size its
 * daily trips, and copies the description, acreage and trip-rate units into its report rows.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// One land use of the project: its key (8 and below residential), units and trip rate.
    /// </summary>
    [Serializable()]
    public class LandUse : IXmlSerializable
    {
        /// <summary>
        /// Every element ReadXml reads must be in this namespace; ReadElementContentAs throws on an
        /// element with the right name in another namespace.
        /// </summary>
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private int _landUseKey;
        private string _landUseDesc = string.Empty;
        private string _unitTypeID = string.Empty;
        private float _unitAmt;
        private float _acreage;
        private float _tripRate;
        private string _tripRateUnits = string.Empty;

        public int LandUseKey
        {
            get { return _landUseKey; }
            set { _landUseKey = value; }
        }
        public string LandUseDesc
        {
            get { return _landUseDesc; }
            set { _landUseDesc = value; }
        }
        public string UnitTypeID
        {
            get { return _unitTypeID; }
            set { _unitTypeID = value; }
        }
        public float UnitAmt
        {
            get { return _unitAmt; }
            set { _unitAmt = value; }
        }
        public float Acreage
        {
            get { return _acreage; }
            set { _acreage = value; }
        }
        public float TripRate
        {
            get { return _tripRate; }
            set { _tripRate = value; }
        }
        public string TripRateUnits
        {
            get { return _tripRateUnits; }
            set { _tripRateUnits = value; }
        }

        /// <summary>
        /// Converts a land-use amount to square feet by unit type. It returns -999 for an unknown unit
        /// type, or for a unit type whose land-use key has no factor, so callers can tell those apart
        /// from a real zero.
        /// </summary>
        public static float CalcSqFt(string unitType, float unitAmt, int landUseKey)
        {
            float retValue = 0;
            // Matching is exact and case-sensitive, so a lower-case code or a null unit type falls
            // to the default case.
            switch (unitType)
            {
                case "FT":
                    // Example: 2.5 gives 2500.
                    retValue = unitAmt * 1000;
                    break;
                case "ST":
                    // Here the factor depends on the key: 10 units on key 11 give 850, on key 13
                    // give 920, while key 15 has no factor and gives -999.
                    if(landUseKey == 10)
                    {
                        retValue = unitAmt * 71;
                    }
                    else if (landUseKey == 11)
                    {
                        retValue = unitAmt * 85;
                    }
                    else if (landUseKey == 12 || landUseKey == 13 || landUseKey == 14)
                    {
                        retValue = unitAmt * 92;
                    }
                    else
                    {
                        retValue = -999;
                    }
                    break;
                case "AC":
                    // Example: 2 acres gives (2 / 2) * 43560 = 43560.
                    retValue = (unitAmt / 2) * 43560;
                    break;
                case "RM":
                    // Example: 4 gives 2000.
                    retValue = unitAmt * 500;
                    break;
                // Any positive amount gives a flat 1000; zero or a negative amount gives 0.
                case "PM":
                    if (unitAmt > 0.00)
                    {
                        retValue = 1000;
                    }
                    break;
                case "EM":
                    // Only keys 49 and 51 have a factor: 3 on key 49 gives 1443, on key 51 gives
                    // 1350.
                    if (landUseKey == 49)
                    {
                        retValue = unitAmt * 481;
                    }
                    else if (landUseKey == 51)
                    {
                        retValue = unitAmt * 450;
                    }
                    else
                    {
                        retValue = -999;
                    }
                    break;
                case "BD":
                    // Example: 2 gives 1644.
                    retValue = unitAmt * 822;
                    break;
                default:
                    retValue = -999;
                    break;
            }
            return retValue;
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
            // Fields are set one by one as their elements are read, so a missing or misplaced
            // element throws partway and leaves the earlier fields already changed.
            reader.ReadStartElement();
            _landUseKey = reader.ReadElementContentAsInt("LandUseKey", _tns);
            _landUseDesc = reader.ReadElementContentAsString("LandUseDesc", _tns);
            _unitTypeID = reader.ReadElementContentAsString("UnitTypeID", _tns);
            _unitAmt = reader.ReadElementContentAsFloat("UnitAmt", _tns);
            _acreage = reader.ReadElementContentAsFloat("Acreage", _tns);
            _tripRate = reader.ReadElementContentAsFloat("TripRate", _tns);
            _tripRateUnits = reader.ReadElementContentAsString("TripRateUnits", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Writes only the child elements, in the order ReadXml reads them; the enclosing
            // element belongs to the caller.
            writer.WriteStartElement("LandUseKey", _tns);
            writer.WriteValue(_landUseKey);
            writer.WriteEndElement();
            writer.WriteStartElement("LandUseDesc", _tns);
            writer.WriteValue(_landUseDesc);
            writer.WriteEndElement();
            writer.WriteStartElement("UnitTypeID", _tns);
            writer.WriteValue(_unitTypeID);
            writer.WriteEndElement();
            writer.WriteStartElement("UnitAmt", _tns);
            // XmlWriter writes floats in XML Schema form, whatever the culture, which
            // ReadElementContentAsFloat reads back.
            writer.WriteValue(_unitAmt);
            writer.WriteEndElement();
            writer.WriteStartElement("Acreage", _tns);
            writer.WriteValue(_acreage);
            writer.WriteEndElement();
            writer.WriteStartElement("TripRate", _tns);
            writer.WriteValue(_tripRate);
            writer.WriteEndElement();
            writer.WriteStartElement("TripRateUnits", _tns);
            writer.WriteValue(_tripRateUnits);
            writer.WriteEndElement();
        }
        #endregion
    }
}
