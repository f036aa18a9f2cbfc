/*
 * Holds one trenching phase's equipment list and its mitigation lists, and works out the phase's
 * emissions by passing those lists to shared ConstructionPhaseCalc steps in a fixed order. Linking
 * equipment to mitigation, and reading and writing both lists as XML, is handed to static methods
 * of ConstructionMitigation. The phase key and the default mitigation list are not touched by this
 * class's XML read or write.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// A trenching phase: its equipment.
    /// </summary>
    [Serializable()]
    public class ConstructionPhaseTrenching : IXmlSerializable
    {
        private string _phaseKey = string.Empty;
        private List<ConstructionEquipment> _trenchingEquip = new List<ConstructionEquipment>();
        private List<ConstructionMitigation> _mitigation = new List<ConstructionMitigation>();
        /// <summary>
        /// Passed only to HookEquipAndMit; UnHookEquipAndMit and both XML methods leave it out.
        /// </summary>
        private List<ConstructionMitigation> _defaultEquipmentMit = new List<ConstructionMitigation>();

        public string PhaseKey
        {
            get { return _phaseKey; }
            set { _phaseKey = value; }
        }
        public List<ConstructionEquipment> TrenchingEquip
        {
            get { return _trenchingEquip; }
            set { _trenchingEquip = value; }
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

        public void HookEquipAndMit()
        {
            ConstructionMitigation.HookEquipAndMit(_trenchingEquip, _mitigation, _defaultEquipmentMit);
        }
        public void UnHookEquipAndMit()
        {
            ConstructionMitigation.UnHookEquipAndMit(_trenchingEquip, _mitigation);
        }
        /// <summary>
        /// Returns the phase's pounds a day by item: [0] unmitigated, [1] mitigated.
        /// </summary>
        public Dictionary<string, ConstructionEmission>[] CalcEmission(int year, int startYear, ConstructionPhaseSetting setting, EquipmentEMS ems,
            NamedEquipmentEMS namedEMS, float commercialLength, Dictionary<string, ConstructionEmission> emissionDict,
            ref List<OutputConstructionTextItem> desc, ref List<OutputConstructionTextItem> mitDesc, int mitSetting)
        {
            // The dictionaries are made from mitSetting before anything else, then filled in place
            // by AddOffRoad and AddWorkerTrips and returned as those steps leave them.
            Dictionary<string, ConstructionEmission>[] dicts = ConstructionPhaseCalc.NewDicts(mitSetting);
            // Start must run before the add steps, because its result goes to AddWorkerTrips as
            // first. desc goes by ref to AddOffRoad, so a list AddOffRoad puts in its place is the
            // one AddWorkerTrips and the caller get.
            bool first = ConstructionPhaseCalc.Start(year, startYear, setting, _trenchingEquip, _mitigation, desc, mitDesc, mitSetting);
            ConstructionPhaseCalc.AddOffRoad(year, startYear, setting, _trenchingEquip, _mitigation, ems, namedEMS, dicts, ref desc);
            ConstructionPhaseCalc.AddWorkerTrips(first, dicts, desc, commercialLength, _trenchingEquip, emissionDict);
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
            ConstructionMitigation.ReadEquipAndMit(reader, _trenchingEquip, _mitigation);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Writes only the content. The enclosing element is written by the caller, which is
            // why ReadXml has to consume it itself.
            ConstructionMitigation.WriteEquipAndMit(writer, _trenchingEquip, _mitigation);
        }
        #endregion
    }
}
