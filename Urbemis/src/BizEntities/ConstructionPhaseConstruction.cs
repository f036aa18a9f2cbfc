/*
 * Holds a building construction phase's equipment, mitigations and trip rates, turns them into
 * pounds a day, and saves them as XML. CalcEmission fills the two output dictionaries with
 * off-road exhaust for BldgEquip under Mitigation, then with worker and vendor trips that scale
 * with the project's residential units and thousands of nonresidential square feet.
 * HookEquipAndMit and UnHookEquipAndMit pass the same equipment and mitigation lists to
 * ConstructionMitigation. ReadXml and WriteXml must keep one element order: equipment and
 * mitigation first, then the four trip rates.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// A building construction phase: equipment and worker and vendor trips a day per residential unit
    /// and per 1,000 nonresidential square feet.
    /// </summary>
    [Serializable()]
    public class ConstructionPhaseConstruction : IXmlSerializable
    {
        /// <summary>
        /// Every element is read and written in this namespace, so ReadXml only matches elements
        /// that were written with the same value.
        /// </summary>
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _phaseKey = string.Empty;
        private List<ConstructionEquipment> _bldgEquip = new List<ConstructionEquipment>();
        private List<ConstructionMitigation> _mitigation = new List<ConstructionMitigation>();
        /// <summary>
        /// Only HookEquipAndMit uses these defaults; the XML methods here neither write nor read
        /// them.
        /// </summary>
        private List<ConstructionMitigation> _defaultEquipmentMit = new List<ConstructionMitigation>();
        /// <summary>
        /// Rates in trips a day: the "PerUnit" fields apply to each residential unit, and the
        /// "Per1000SqFt" fields to each 1,000 nonresidential square feet.
        /// </summary>
        private float _workerTripsPerUnit;
        private float _workerTripsPer1000SqFt;
        private float _vendorTripsPerUnit;
        private float _vendorTripsPer1000SqFt;

        public string PhaseKey
        {
            get { return _phaseKey; }
            set { _phaseKey = value; }
        }
        public List<ConstructionEquipment> BldgEquip
        {
            get { return _bldgEquip; }
            set { _bldgEquip = value; }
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
        public float WorkerTripsPerUnit
        {
            get { return _workerTripsPerUnit; }
            set { _workerTripsPerUnit = value; }
        }
        public float WorkerTripsPer1000SqFt
        {
            get { return _workerTripsPer1000SqFt; }
            set { _workerTripsPer1000SqFt = value; }
        }
        public float VendorTripsPerUnit
        {
            get { return _vendorTripsPerUnit; }
            set { _vendorTripsPerUnit = value; }
        }
        public float VendorTripsPer1000SqFt
        {
            get { return _vendorTripsPer1000SqFt; }
            set { _vendorTripsPer1000SqFt = value; }
        }

        /// <summary>
        /// Hooking also gets the defaults, while unhooking gets only the equipment and mitigation
        /// lists.
        /// </summary>
        public void HookEquipAndMit()
        {
            ConstructionMitigation.HookEquipAndMit(_bldgEquip, _mitigation, _defaultEquipmentMit);
        }
        public void UnHookEquipAndMit()
        {
            ConstructionMitigation.UnHookEquipAndMit(_bldgEquip, _mitigation);
        }
        /// <summary>
        /// Returns the phase's pounds a day by item: [0] unmitigated, [1] mitigated.
        /// </summary>
        public Dictionary<string, ConstructionEmission>[] CalcEmission(int year, int startYear, ConstructionPhaseSetting setting, EquipmentEMS ems,
            NamedEquipmentEMS namedEMS, float commercialLength, float workerLength,
            Dictionary<string, ConstructionEmission> emissionDict, Project openedProject,
            ref List<OutputConstructionTextItem> desc, ref List<OutputConstructionTextItem> mitDesc, int mitSetting)
        {
            Dictionary<string, ConstructionEmission>[] dicts = ConstructionPhaseCalc.NewDicts(mitSetting);
            // first decides whether the trip lines that follow also add their text to desc.
            bool first = ConstructionPhaseCalc.Start(year, startYear, setting, _bldgEquip, _mitigation, desc, mitDesc, mitSetting);
            ConstructionPhaseCalc.AddOffRoad(year, startYear, setting, _bldgEquip, _mitigation, ems, namedEMS, dicts, ref desc);
            // Trips a day per residential unit and per 1,000 nonresidential square feet of the project.
            double nonRes = openedProject.NonResSquareFootage / 1000.0;
            // Example: 50 units at 0.36 plus 20,000 square feet (nonRes 20) at 0.72 give 18 + 14.4
            // = 32.4 worker trips a day.
            double workerTrips = openedProject.ResUnits * _workerTripsPerUnit + nonRes * _workerTripsPer1000SqFt;
            // Worker trips use workerLength, and vendor trips use commercialLength. Each
            // emissionDict key used below must be present, or the indexer throws
            // KeyNotFoundException.
            ConstructionPhaseCalc.AddTrips(first, dicts, desc, "Worker Trips", workerTrips,
                EmissionCalc.CalcBldgWorkerTrip(workerLength, workerTrips, emissionDict["Worker"], emissionDict["Worker2"]));
            // Vendor trips stay split so that CalcBldgVendorTrip can apply the residential and
            // commercial factors separately. Industrial trips are passed as 0, and the description
            // shows only the sum.
            double resVendorTrips = openedProject.ResUnits * _vendorTripsPerUnit;
            double comVendorTrips = nonRes * _vendorTripsPer1000SqFt;
            ConstructionPhaseCalc.AddTrips(first, dicts, desc, "Vendor Trips", resVendorTrips + comVendorTrips,
                EmissionCalc.CalcBldgVendorTrip(commercialLength, resVendorTrips, comVendorTrips, 0, emissionDict["VendorRes"],
                emissionDict["VendorCom"], emissionDict["VendorInd"], emissionDict["VendorRes2"], emissionDict["VendorCom2"],
                emissionDict["VendorInd2"]));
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
            // ReadEquipAndMit must come first because WriteXml writes the equipment and mitigation
            // before the rates. A missing or reordered rate element makes the typed reads throw.
            reader.ReadStartElement();
            ConstructionMitigation.ReadEquipAndMit(reader, _bldgEquip, _mitigation);
            _workerTripsPerUnit = reader.ReadElementContentAsFloat("WorkerTripsPerUnit", _tns);
            _workerTripsPer1000SqFt = reader.ReadElementContentAsFloat("WorkerTripsPer1000SqFt", _tns);
            _vendorTripsPerUnit = reader.ReadElementContentAsFloat("VendorTripsPerUnit", _tns);
            _vendorTripsPer1000SqFt = reader.ReadElementContentAsFloat("VendorTripsPer1000SqFt", _tns);
            reader.ReadEndElement();
        }

        /// <summary>
        /// As IXmlSerializable expects, the caller writes this object's own element, so only the
        /// children are written here.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            ConstructionMitigation.WriteEquipAndMit(writer, _bldgEquip, _mitigation);
            writer.WriteStartElement("WorkerTripsPerUnit", _tns);
            writer.WriteValue(_workerTripsPerUnit);
            writer.WriteEndElement();
            writer.WriteStartElement("WorkerTripsPer1000SqFt", _tns);
            writer.WriteValue(_workerTripsPer1000SqFt);
            writer.WriteEndElement();
            writer.WriteStartElement("VendorTripsPerUnit", _tns);
            writer.WriteValue(_vendorTripsPerUnit);
            writer.WriteEndElement();
            writer.WriteStartElement("VendorTripsPer1000SqFt", _tns);
            writer.WriteValue(_vendorTripsPer1000SqFt);
            writer.WriteEndElement();
        }
        #endregion
    }
}
