/*
 * Holds a demolition phase's equipment, mitigations and building-volume figures, turns them into
 * pounds a day, and saves them as XML. CalcEmission adds fugitive dust from the volume demolished,
 * then off-road exhaust for DemoExhaust under Mitigation, then on-road miles for hauling debris,
 * then worker trips based on the same equipment list. The first flag from Start controls whether
 * the description lines are added. ReadXml and WriteXml share one element order: equipment and
 * mitigation first, then the four volume and dust values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// A demolition phase: equipment, building volume demolished (cubic feet in all and a day), dust
    /// factor (pounds of PM10 per 1,000 cubic feet) and the cubic feet a haul truck carries a trip.
    /// </summary>
    [Serializable()]
    public class ConstructionPhaseDemo : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _phaseKey = string.Empty;
        /// <summary>
        /// One list serves both jobs: AddOffRoad uses it for exhaust and AddWorkerTrips uses it for
        /// the workers.
        /// </summary>
        private List<ConstructionEquipment> _demoExhaust = new List<ConstructionEquipment>();
        private List<ConstructionMitigation> _mitigation = new List<ConstructionMitigation>();
        /// <summary>
        /// Only HookEquipAndMit uses these defaults; the XML methods here neither write nor read
        /// them.
        /// </summary>
        private List<ConstructionMitigation> _defaultEquipmentMit = new List<ConstructionMitigation>();
        /// <summary>
        /// Volumes are in cubic feet. The dust factor is pounds of PM10 per 1,000 cubic feet, so
        /// both volumes are divided by 1,000 before it is applied.
        /// </summary>
        private float _buildingVolumeTotal;
        private float _buildingVolumePerDay;
        private float _dustFactor;
        private float _volumePerTruckTrip;

        public string PhaseKey
        {
            get { return _phaseKey; }
            set { _phaseKey = value; }
        }
        public List<ConstructionEquipment> DemoExhaust
        {
            get { return _demoExhaust; }
            set { _demoExhaust = value; }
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
        public float BuildingVolumeTotal
        {
            get { return _buildingVolumeTotal; }
            set { _buildingVolumeTotal = value; }
        }
        public float BuildingVolumePerDay
        {
            get { return _buildingVolumePerDay; }
            set { _buildingVolumePerDay = value; }
        }
        public float DustFactor
        {
            get { return _dustFactor; }
            set { _dustFactor = value; }
        }
        public float VolumePerTruckTrip
        {
            get { return _volumePerTruckTrip; }
            set { _volumePerTruckTrip = value; }
        }

        public void HookEquipAndMit()
        {
            ConstructionMitigation.HookEquipAndMit(_demoExhaust, _mitigation, _defaultEquipmentMit);
        }
        public void UnHookEquipAndMit()
        {
            ConstructionMitigation.UnHookEquipAndMit(_demoExhaust, _mitigation);
        }
        /// <summary>
        /// Returns the phase's pounds a day by item: [0] unmitigated, [1] mitigated.
        /// </summary>
        public Dictionary<string, ConstructionEmission>[] CalcEmission(int year, int startYear, ConstructionPhaseSetting setting, EquipmentEMS ems,
            NamedEquipmentEMS namedEMS, float commercialLength, Dictionary<string, ConstructionEmission> emissionDict,
            ref List<OutputConstructionTextItem> desc, ref List<OutputConstructionTextItem> mitDesc, int mitSetting)
        {
            Dictionary<string, ConstructionEmission>[] dicts = ConstructionPhaseCalc.NewDicts(mitSetting);
            bool first = ConstructionPhaseCalc.Start(year, startYear, setting, _demoExhaust, _mitigation, desc, mitDesc, mitSetting);
            // The first dust figure is the daily amount, and the second is the phase total spread
            // over the phase by PerDay. Example: 10,000 cubic feet a day at 0.42 gives 4.2 pounds
            // a day, and a 50,000 cubic foot total gives 21 pounds before PerDay spreads it.
            ConstructionPhaseCalc.AddDust(dicts, _buildingVolumePerDay / 1000.0 * _dustFactor,
                ConstructionPhaseCalc.PerDay(_buildingVolumeTotal / 1000.0 * _dustFactor, setting), _mitigation);
            if (first)
                ConstructionPhaseCalc.Describe(desc, "Fugitive Dust: " + ConstructionPhaseCalc.Format(_buildingVolumePerDay) +
                    " cubic feet of building volume a day");
            ConstructionPhaseCalc.AddOffRoad(year, startYear, setting, _demoExhaust, _mitigation, ems, namedEMS, dicts, ref desc);
            // Debris haul: the day's volume in truck loads, each a round trip.
            double trips = _volumePerTruckTrip > 0 ? _buildingVolumePerDay / _volumePerTruckTrip : 0;
            // Example: 10,000 cubic feet a day in 2,000 cubic foot loads is 5 trips, doubled for
            // the return to 10, which at a commercialLength of 20 gives 200 miles a day.
            ConstructionPhaseCalc.AddOnRoad(first, dicts, desc, trips * 2 * commercialLength, emissionDict);
            ConstructionPhaseCalc.AddWorkerTrips(first, dicts, desc, commercialLength, _demoExhaust, emissionDict);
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
            // The order must match WriteXml, and every rate element is required because each typed
            // read throws if its element is missing.
            ConstructionMitigation.ReadEquipAndMit(reader, _demoExhaust, _mitigation);
            _buildingVolumeTotal = reader.ReadElementContentAsFloat("BuildingVolumeTotal", _tns);
            _buildingVolumePerDay = reader.ReadElementContentAsFloat("BuildingVolumePerDay", _tns);
            _dustFactor = reader.ReadElementContentAsFloat("DustFactor", _tns);
            _volumePerTruckTrip = reader.ReadElementContentAsFloat("VolumePerTruckTrip", _tns);
            reader.ReadEndElement();
        }

        /// <summary>
        /// As IXmlSerializable expects, the caller writes this object's own element, so only the
        /// children are written here.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            ConstructionMitigation.WriteEquipAndMit(writer, _demoExhaust, _mitigation);
            writer.WriteStartElement("BuildingVolumeTotal", _tns);
            writer.WriteValue(_buildingVolumeTotal);
            writer.WriteEndElement();
            writer.WriteStartElement("BuildingVolumePerDay", _tns);
            writer.WriteValue(_buildingVolumePerDay);
            writer.WriteEndElement();
            writer.WriteStartElement("DustFactor", _tns);
            writer.WriteValue(_dustFactor);
            writer.WriteEndElement();
            writer.WriteStartElement("VolumePerTruckTrip", _tns);
            writer.WriteValue(_volumePerTruckTrip);
            writer.WriteEndElement();
        }
        #endregion
    }
}
