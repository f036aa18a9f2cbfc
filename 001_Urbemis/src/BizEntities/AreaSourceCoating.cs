using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// Architectural coatings: square feet repainted a year per residential unit and per 1,000
    /// nonresidential square feet, square feet a gallon covers, and one mitigation measure.
    /// </summary>
    [Serializable()]
    public class AreaSourceCoating : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private float _residentialArea;
        private float _nonResidentialArea;
        private float _coveragePerGallon;
        private bool _mitigationOn;
        private float _mitigationPercent;

        public float ResidentialArea
        {
            get { return _residentialArea; }
            set { _residentialArea = value; }
        }
        public float NonResidentialArea
        {
            get { return _nonResidentialArea; }
            set { _nonResidentialArea = value; }
        }
        public float CoveragePerGallon
        {
            get { return _coveragePerGallon; }
            set { _coveragePerGallon = value; }
        }
        public bool MitigationOn
        {
            get { return _mitigationOn; }
            set { _mitigationOn = value; }
        }
        public float MitigationPercent
        {
            get { return _mitigationPercent; }
            set { _mitigationPercent = value; }
        }

        /// <summary>
        /// Returns six rows in AreaSource.BlankEmissions' order: summer, summer mitigated, winter,
        /// winter mitigated, annual, annual mitigated.
        /// </summary>
        public OutputAreaSourceDetailItem[] CalcEmissions(Project openedProject, ref List<OutputAreaSourceMit> summerDesc, ref List<OutputAreaSourceMit> winterDesc, ref List<OutputAreaSourceMit> annualDesc)
        {
            throw new NotImplementedException("Area-source emissions: issue 4");
        }

        public void ChangesToDefaults(AreaSourceCoating defaultValues, ref List<OutputTextLineItem> changesToDefaults)
        {
            throw new NotImplementedException("Area-source emissions: issue 4");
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
            _residentialArea = reader.ReadElementContentAsFloat("ResidentialArea", _tns);
            _nonResidentialArea = reader.ReadElementContentAsFloat("NonResidentialArea", _tns);
            _coveragePerGallon = reader.ReadElementContentAsFloat("CoveragePerGallon", _tns);
            _mitigationOn = reader.ReadElementContentAsBoolean("MitigationOn", _tns);
            _mitigationPercent = reader.ReadElementContentAsFloat("MitigationPercent", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("ResidentialArea", _tns);
            writer.WriteValue(_residentialArea);
            writer.WriteEndElement();
            writer.WriteStartElement("NonResidentialArea", _tns);
            writer.WriteValue(_nonResidentialArea);
            writer.WriteEndElement();
            writer.WriteStartElement("CoveragePerGallon", _tns);
            writer.WriteValue(_coveragePerGallon);
            writer.WriteEndElement();
            writer.WriteStartElement("MitigationOn", _tns);
            writer.WriteValue(_mitigationOn);
            writer.WriteEndElement();
            writer.WriteStartElement("MitigationPercent", _tns);
            writer.WriteValue(_mitigationPercent);
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// The VOC content limit (grams per liter) of coatings between two dates.
    /// </summary>
    [Serializable()]
    public class CoatingRule : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _groupID = string.Empty;
        private DateTime _startDate;
        private DateTime _endDate;
        private float _vocContent;

        public string GroupID
        {
            get { return _groupID; }
            set { _groupID = value; }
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
        public float VocContent
        {
            get { return _vocContent; }
            set { _vocContent = value; }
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
            _startDate = reader.ReadElementContentAsDateTime("StartDate", _tns);
            _endDate = reader.ReadElementContentAsDateTime("EndDate", _tns);
            _vocContent = reader.ReadElementContentAsFloat("VocContent", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("GroupID", _tns);
            writer.WriteValue(_groupID);
            writer.WriteEndElement();
            writer.WriteStartElement("StartDate", _tns);
            writer.WriteValue(_startDate);
            writer.WriteEndElement();
            writer.WriteStartElement("EndDate", _tns);
            writer.WriteValue(_endDate);
            writer.WriteEndElement();
            writer.WriteStartElement("VocContent", _tns);
            writer.WriteValue(_vocContent);
            writer.WriteEndElement();
        }
        #endregion
    }
}
