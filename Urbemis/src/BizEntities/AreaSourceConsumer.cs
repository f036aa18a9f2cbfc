using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// Consumer products: pounds of ROG a day per residential unit and per 1,000 nonresidential square feet.
    /// </summary>
    [Serializable()]
    public class AreaSourceConsumer : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private float _residentialROG;
        private float _nonResidentialROG;

        public float ResidentialROG
        {
            get { return _residentialROG; }
            set { _residentialROG = value; }
        }
        public float NonResidentialROG
        {
            get { return _nonResidentialROG; }
            set { _nonResidentialROG = value; }
        }

        /// <summary>
        /// Returns six rows in AreaSource.BlankEmissions' order: summer, summer mitigated, winter,
        /// winter mitigated, annual, annual mitigated.
        /// </summary>
        public OutputAreaSourceDetailItem[] CalcEmissions(Project openedProject)
        {
            double[] day = new double[7];
            day[0] = openedProject.ResUnits * _residentialROG + openedProject.NonResSquareFootage / 1000 * _nonResidentialROG;
            return AreaSourceRows.Build("Consumer Products", day, day, AreaSourceRows.Scale(day, 365.0 / 2000), false, 0);
        }

        public void ChangesToDefaults(AreaSourceConsumer defaultValues, ref List<OutputTextLineItem> changesToDefaults)
        {
            AreaSourceRows.AddChange(changesToDefaults, "Consumer products residential ROG", defaultValues.ResidentialROG, _residentialROG, " pounds per unit per day");
            AreaSourceRows.AddChange(changesToDefaults, "Consumer products nonresidential ROG", defaultValues.NonResidentialROG, _nonResidentialROG, " pounds per 1000 square feet per day");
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
            _residentialROG = reader.ReadElementContentAsFloat("ResidentialROG", _tns);
            _nonResidentialROG = reader.ReadElementContentAsFloat("NonResidentialROG", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("ResidentialROG", _tns);
            writer.WriteValue(_residentialROG);
            writer.WriteEndElement();
            writer.WriteStartElement("NonResidentialROG", _tns);
            writer.WriteValue(_nonResidentialROG);
            writer.WriteEndElement();
        }
        #endregion
    }
}
