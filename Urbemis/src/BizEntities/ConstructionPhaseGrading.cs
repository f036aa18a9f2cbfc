using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// A site grading phase: equipment, site acreage and soil; only mass grading hauls its soil.
    /// </summary>
    [Serializable()]
    public abstract class ConstructionPhaseGrading : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _phaseKey = string.Empty;
        private List<ConstructionEquipment> _siteEquip = new List<ConstructionEquipment>();
        private List<ConstructionMitigation> _mitigation = new List<ConstructionMitigation>();
        private List<ConstructionMitigation> _defaultEquipmentMit = new List<ConstructionMitigation>();
        private ConstructionSiteAcreage _siteAcreage = new ConstructionSiteAcreage();
        private ConstructionSiteSoil _siteSoil = new ConstructionSiteSoil();

        public string PhaseKey
        {
            get { return _phaseKey; }
            set { _phaseKey = value; }
        }
        public List<ConstructionEquipment> SiteEquip
        {
            get { return _siteEquip; }
            set { _siteEquip = value; }
        }
        public List<ConstructionMitigation> Mitigation
        {
            get { return _mitigation; }
            set { _mitigation = value; }
        }
        public List<ConstructionMitigation> DefaultEquipmentMit
        {
            get { return _defaultEquipmentMit; }
            set { _defaultEquipmentMit = value; }
        }
        public ConstructionSiteAcreage SiteAcreage
        {
            get { return _siteAcreage; }
            set { _siteAcreage = value; }
        }
        public ConstructionSiteSoil SiteSoil
        {
            get { return _siteSoil; }
            set { _siteSoil = value; }
        }

        public void HookEquipAndMit()
        {
            ConstructionMitigation.HookEquipAndMit(_siteEquip, _mitigation, _defaultEquipmentMit);
        }
        public void UnHookEquipAndMit()
        {
            ConstructionMitigation.UnHookEquipAndMit(_siteEquip, _mitigation);
        }
        /// <summary>
        /// Returns the phase's pounds a day by item: [0] unmitigated, [1] mitigated.
        /// </summary>
        public Dictionary<string, ConstructionEmission>[] CalcEmission(int year, int startYear, ConstructionPhaseSetting setting, EquipmentEMS ems,
            NamedEquipmentEMS namedEMS, float commercialLength, Dictionary<string, ConstructionEmission> emissionDict,
            ref List<OutputConstructionTextItem> desc, ref List<OutputConstructionTextItem> mitDesc, int mitSetting)
        {
            return CalcGrading(year, startYear, setting, ems, namedEMS, commercialLength, emissionDict, ref desc, mitDesc, mitSetting,
                _siteEquip, _mitigation, _siteAcreage, HauledSoil);
        }
        /// <summary>
        /// The soil the phase's trucks haul, or null.
        /// </summary>
        protected abstract ConstructionSiteSoil HauledSoil { get; }
        /// <summary>
        /// Both gradings: dust of the acres disturbed a day, off-road exhaust, the workers and, for
        /// mass grading (soil given), the trucks hauling the soil over the phase's work days.
        /// </summary>
        private static Dictionary<string, ConstructionEmission>[] CalcGrading(int year, int startYear, ConstructionPhaseSetting setting,
            EquipmentEMS ems, NamedEquipmentEMS namedEMS, float commercialLength, Dictionary<string, ConstructionEmission> emissionDict,
            ref List<OutputConstructionTextItem> desc, List<OutputConstructionTextItem> mitDesc, int mitSetting,
            List<ConstructionEquipment> equip, List<ConstructionMitigation> mit, ConstructionSiteAcreage acreage, ConstructionSiteSoil soil)
        {
            Dictionary<string, ConstructionEmission>[] dicts = ConstructionPhaseCalc.NewDicts(mitSetting);
            bool first = ConstructionPhaseCalc.Start(year, startYear, setting, equip, mit, desc, mitDesc, mitSetting);
            // The same every day, so the average a day that the annual output takes is the daily.
            double dust = acreage.TotalDisturbed * acreage.DustFactor;
            ConstructionPhaseCalc.AddDust(dicts, dust, dust, mit);
            if (first)
                ConstructionPhaseCalc.Describe(desc, "Fugitive Dust: " + ConstructionPhaseCalc.Format(acreage.TotalDisturbed) +
                    " acres disturbed a day");
            ConstructionPhaseCalc.AddOffRoad(year, startYear, setting, equip, mit, ems, namedEMS, dicts, ref desc);
            if (soil != null)
            {
                double trips = soil.NumberDays > 0 && soil.TruckCapacity > 0 ? soil.CubicYards / soil.TruckCapacity / soil.NumberDays : 0;
                ConstructionPhaseCalc.AddOnRoad(first, dicts, desc, trips * 2 * commercialLength, emissionDict);
            }
            ConstructionPhaseCalc.AddWorkerTrips(first, dicts, desc, commercialLength, equip, emissionDict);
            return dicts;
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
            ConstructionMitigation.ReadEquipAndMit(reader, _siteEquip, _mitigation);
            if (reader.IsStartElement("SiteAcreage", _tns))
            {
                ((IXmlSerializable)_siteAcreage).ReadXml(reader);
            }
            if (reader.IsStartElement("SiteSoil", _tns))
            {
                ((IXmlSerializable)_siteSoil).ReadXml(reader);
            }
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            ConstructionMitigation.WriteEquipAndMit(writer, _siteEquip, _mitigation);
            writer.WriteStartElement("SiteAcreage");
            ((IXmlSerializable)_siteAcreage).WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("SiteSoil");
            ((IXmlSerializable)_siteSoil).WriteXml(writer);
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// A fine site grading phase: its trucks haul no soil.
    /// </summary>
    [Serializable()]
    public class ConstructionPhaseFineGrading : ConstructionPhaseGrading
    {
        protected override ConstructionSiteSoil HauledSoil
        {
            get { return null; }
        }
    }

    /// <summary>
    /// A mass site grading phase: its trucks haul SiteSoil.
    /// </summary>
    [Serializable()]
    public class ConstructionPhaseMassGrading : ConstructionPhaseGrading
    {
        protected override ConstructionSiteSoil HauledSoil
        {
            get { return SiteSoil; }
        }
    }

    /// <summary>
    /// Acres of a grading phase: in all, disturbed a day, and the dust factor in pounds of PM10 per
    /// disturbed acre a day.
    /// </summary>
    [Serializable()]
    public class ConstructionSiteAcreage : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private double _totalAcreage;
        private double _totalDisturbed;
        private bool _resetWithLanduse;
        private float _dustFactor;

        public double TotalAcreage
        {
            get { return _totalAcreage; }
            set { _totalAcreage = value; }
        }
        public double TotalDisturbed
        {
            get { return _totalDisturbed; }
            set { _totalDisturbed = value; }
        }
        public bool ResetWithLanduse
        {
            get { return _resetWithLanduse; }
            set { _resetWithLanduse = value; }
        }
        public float DustFactor
        {
            get { return _dustFactor; }
            set { _dustFactor = value; }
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
            _totalAcreage = reader.ReadElementContentAsDouble("TotalAcreage", _tns);
            _totalDisturbed = reader.ReadElementContentAsDouble("TotalDisturbed", _tns);
            _resetWithLanduse = reader.ReadElementContentAsBoolean("ResetWithLanduse", _tns);
            _dustFactor = reader.ReadElementContentAsFloat("DustFactor", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("TotalAcreage", _tns);
            writer.WriteValue(_totalAcreage);
            writer.WriteEndElement();
            writer.WriteStartElement("TotalDisturbed", _tns);
            writer.WriteValue(_totalDisturbed);
            writer.WriteEndElement();
            writer.WriteStartElement("ResetWithLanduse", _tns);
            writer.WriteValue(_resetWithLanduse);
            writer.WriteEndElement();
            writer.WriteStartElement("DustFactor", _tns);
            writer.WriteValue(_dustFactor);
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Soil hauled by a grading phase: cubic yards in all and a truck's cubic yards a trip. NumberDays
    /// (work days of the phase) is worked out from the phase key, not saved.
    /// </summary>
    [Serializable()]
    public class ConstructionSiteSoil : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private int _numberDays = 0;
        private float _cubicYards;
        private float _truckCapacity;

        public int NumberDays
        {
            get { return _numberDays; }
            set { _numberDays = value; }
        }
        public float CubicYards
        {
            get { return _cubicYards; }
            set { _cubicYards = value; }
        }
        public float TruckCapacity
        {
            get { return _truckCapacity; }
            set { _truckCapacity = value; }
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
            _cubicYards = reader.ReadElementContentAsFloat("CubicYards", _tns);
            _truckCapacity = reader.ReadElementContentAsFloat("TruckCapacity", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("CubicYards", _tns);
            writer.WriteValue(_cubicYards);
            writer.WriteEndElement();
            writer.WriteStartElement("TruckCapacity", _tns);
            writer.WriteValue(_truckCapacity);
            writer.WriteEndElement();
        }
        #endregion
    }
}
