using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// An architectural coating phase: worker trips a day.
    /// </summary>
    [Serializable()]
    public class ConstructionPhaseCoating : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _phaseKey = string.Empty;
        private float _workerTripsPerDay;

        public string PhaseKey
        {
            get { return _phaseKey; }
            set { _phaseKey = value; }
        }
        public float WorkerTripsPerDay
        {
            get { return _workerTripsPerDay; }
            set { _workerTripsPerDay = value; }
        }

        /// <summary>
        /// Returns the phase's pounds a day by item: [0] unmitigated, [1] mitigated.
        /// </summary>
        public Dictionary<string, ConstructionEmission>[] CalcEmission(int year, int startYear, ConstructionPhaseSetting setting, Project openedProject,
            float commercialLength, Dictionary<string, ConstructionEmission> emissionDict,
            ref List<OutputConstructionTextItem> desc, ref List<OutputConstructionTextItem> mitDesc, int mitSetting)
        {
            throw new NotImplementedException("Construction emissions: issue 6");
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
            _workerTripsPerDay = reader.ReadElementContentAsFloat("WorkerTripsPerDay", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("WorkerTripsPerDay", _tns);
            writer.WriteValue(_workerTripsPerDay);
            writer.WriteEndElement();
        }
        #endregion
    }
}
