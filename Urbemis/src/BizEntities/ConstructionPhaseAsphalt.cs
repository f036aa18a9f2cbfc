/*
 * Models an asphalt paving phase: its equipment rows with their mitigation, plus the acres and
 * factors that drive off-gassing and delivery truck travel. CalcEmission builds per-day emission
 * dictionaries through the shared ConstructionPhaseCalc steps, adding off-gas ROG, the off-road
 * equipment, truck travel and worker trips in that order. Equipment and mitigation go to and from
 * XML through the shared ConstructionMitigation helpers, followed by the paving setting.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// An asphalt paving phase: equipment and the paving setting.
    /// </summary>
    [Serializable()]
    public class ConstructionPhaseAsphalt : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        /// <summary>
        /// Not part of the XML this type writes or reads.
        /// </summary>
        private string _phaseKey = string.Empty;
        private List<ConstructionEquipment> _asphaltEquip = new List<ConstructionEquipment>();
        private List<ConstructionMitigation> _mitigation = new List<ConstructionMitigation>();
        /// <summary>
        /// Source of the measures that HookEquipAndMit copies into each new "OF" entry. It is not
        /// written or read as XML here, and while empty, hooked entries get no measures.
        /// </summary>
        private List<ConstructionMitigation> _defaultEquipmentMit = new List<ConstructionMitigation>();
        /// <summary>
        /// Starts as a setting with zero values, which stays in place if the XML has no
        /// AsphaltSetting element; off-gas and truck trips then come out as zero.
        /// </summary>
        private ConstructionAsphaltSetting _asphaltSetting = new ConstructionAsphaltSetting();

        public string PhaseKey
        {
            get { return _phaseKey; }
            set { _phaseKey = value; }
        }
        public List<ConstructionEquipment> AsphaltEquip
        {
            get { return _asphaltEquip; }
            set { _asphaltEquip = value; }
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
        public ConstructionAsphaltSetting AsphaltSetting
        {
            get { return _asphaltSetting; }
            set { _asphaltSetting = value; }
        }

        public void HookEquipAndMit()
        {
            ConstructionMitigation.HookEquipAndMit(_asphaltEquip, _mitigation, _defaultEquipmentMit);
        }
        public void UnHookEquipAndMit()
        {
            ConstructionMitigation.UnHookEquipAndMit(_asphaltEquip, _mitigation);
        }
        /// <summary>
        /// Returns the phase's pounds a day by item: [0] unmitigated, [1] mitigated.
        /// </summary>
        public Dictionary<string, ConstructionEmission>[] CalcEmission(int year, int startYear, ConstructionPhaseSetting setting, EquipmentEMS ems,
            NamedEquipmentEMS namedEMS, float workerLength, float commercialLength, Dictionary<string, ConstructionEmission> emissionDict,
            ref List<OutputConstructionTextItem> desc, ref List<OutputConstructionTextItem> mitDesc, int mitSetting)
        {
            Dictionary<string, ConstructionEmission>[] dicts = ConstructionPhaseCalc.NewDicts(mitSetting);
            // The returned flag decides whether the off-gas line is described, and it is passed on
            // to the on-road and worker-trip steps.
            bool first = ConstructionPhaseCalc.Start(year, startYear, setting, _asphaltEquip, _mitigation, desc, mitDesc, mitSetting);
            // The off-gassing of the paved acres is spread over the phase's work days.
            ConstructionEmission offGas = new ConstructionEmission();
            offGas.ROG = ConstructionPhaseCalc.PerDay(_asphaltSetting.Acres * _asphaltSetting.OffGasFactor, setting);
            // offGas is passed twice, so both values given to Add are the same ROG figure.
            ConstructionPhaseCalc.Add(dicts, "Asphalt Offgas", offGas, offGas);
            if (first)
                ConstructionPhaseCalc.Describe(desc, "Asphalt Offgas: " + ConstructionPhaseCalc.Format(_asphaltSetting.Acres) + " acres paved");
            ConstructionPhaseCalc.AddOffRoad(year, startYear, setting, _asphaltEquip, _mitigation, ems, namedEMS, dicts, ref desc);
            // Example: 2 acres at 5 truck trips an acre give 10 trips for the phase, which PerDay
            // then spreads using the phase setting.
            double trips = ConstructionPhaseCalc.PerDay(_asphaltSetting.Acres * _asphaltSetting.TruckTripsPerAcre, setting);
            // The per-day trips are doubled and multiplied by the commercial trip length: 3 trips
            // a day with a length of 20 gives 3 * 2 * 20 = 120.
            ConstructionPhaseCalc.AddOnRoad(first, dicts, desc, trips * 2 * commercialLength, emissionDict);
            // Worker trips come from the equipment rows and workerLength, not from the acres.
            ConstructionPhaseCalc.AddWorkerTrips(first, dicts, desc, workerLength, _asphaltEquip, emissionDict);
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
            // Rows and entries are appended to the existing lists, so this expects a new object.
            // DefaultEquipmentMit and PhaseKey are not read.
            ConstructionMitigation.ReadEquipAndMit(reader, _asphaltEquip, _mitigation);
            if (reader.IsStartElement("AsphaltSetting", _tns))
            {
                ((IXmlSerializable)_asphaltSetting).ReadXml(reader);
            }
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            ConstructionMitigation.WriteEquipAndMit(writer, _asphaltEquip, _mitigation);
            // Written after the collections, which is the order ReadXml reads them in. With no
            // namespace argument it takes the default namespace in scope, which ReadXml's check
            // expects to be _tns.
            writer.WriteStartElement("AsphaltSetting");
            ((IXmlSerializable)_asphaltSetting).WriteXml(writer);
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Acres paved, the off-gassing factor (pounds of ROG per acre) and delivery truck trips per acre.
    /// </summary>
    [Serializable()]
    public class ConstructionAsphaltSetting : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private double _acres;
        /// <summary>
        /// Stored and round-tripped as XML; no code in this type reads it.
        /// </summary>
        private bool _resetWithLanduse;
        private float _offGasFactor;
        private float _truckTripsPerAcre;

        public double Acres
        {
            get { return _acres; }
            set { _acres = value; }
        }
        public bool ResetWithLanduse
        {
            get { return _resetWithLanduse; }
            set { _resetWithLanduse = value; }
        }
        public float OffGasFactor
        {
            get { return _offGasFactor; }
            set { _offGasFactor = value; }
        }
        public float TruckTripsPerAcre
        {
            get { return _truckTripsPerAcre; }
            set { _truckTripsPerAcre = value; }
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
            _acres = reader.ReadElementContentAsDouble("Acres", _tns);
            _resetWithLanduse = reader.ReadElementContentAsBoolean("ResetWithLanduse", _tns);
            _offGasFactor = reader.ReadElementContentAsFloat("OffGasFactor", _tns);
            _truckTripsPerAcre = reader.ReadElementContentAsFloat("TruckTripsPerAcre", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Acres", _tns);
            writer.WriteValue(_acres);
            writer.WriteEndElement();
            writer.WriteStartElement("ResetWithLanduse", _tns);
            writer.WriteValue(_resetWithLanduse);
            writer.WriteEndElement();
            writer.WriteStartElement("OffGasFactor", _tns);
            writer.WriteValue(_offGasFactor);
            writer.WriteEndElement();
            writer.WriteStartElement("TruckTripsPerAcre", _tns);
            writer.WriteValue(_truckTripsPerAcre);
            writer.WriteEndElement();
        }
        #endregion
    }
}
