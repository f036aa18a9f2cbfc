/*
 * Holds the architectural-coating inputs and the project's dated VOC limits, turns them into
 * emission rows, lists changed inputs, and reads and writes both classes as XML. CalcEmissions
 * averages the VOC content of the project's coating rules over the target year, weighted by days.
 * It then converts the yearly repainted area to gallons and then pounds, and hands daily and
 * yearly figures to AreaSourceRows.Build once AddMitigation has filled the mitigation text.
 * ChangesToDefaults pairs each input with the same input from a defaults instance. Both classes
 * read their child elements in the order they write them, all in one fixed namespace.
 */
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
        /// <summary>
        /// Namespace of every child element; ReadXml only accepts elements in this namespace, so
        /// changing it stops saved files from loading.
        /// </summary>
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        /// <summary>
        /// Multiplied by the project's ResUnits in CalcEmissions.
        /// </summary>
        private float _residentialArea;
        /// <summary>
        /// Multiplied by the project's nonresidential square footage divided by 1,000.
        /// </summary>
        private float _nonResidentialArea;
        /// <summary>
        /// Divisor for gallons; zero or a negative value gives zero gallons, and so zero emissions,
        /// instead of a division error.
        /// </summary>
        private float _coveragePerGallon;
        private bool _mitigationOn;
        /// <summary>
        /// Passed with MitigationOn to AreaSourceRows both for the mitigated rows and for the
        /// mitigation text.
        /// </summary>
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
            // VOC content (grams per liter) of the analysis year, weighted by the days each rule covers
            int targetYear = Convert.ToInt32(openedProject.Operational.OperationalYear.TargetYear);
            // The code treats each key as a count of days and each value as the VOC content in
            // force over those days.
            Dictionary<int, float> pieces = EmissionCalc.CalcRuleDays(openedProject.AreaSource.CoatingRules, new DateTime(targetYear, 1, 1), new DateTime(targetYear, 12, 31));
            double days = 0, dayVoc = 0;
            foreach (KeyValuePair<int, float> piece in pieces)
            {
                days += piece.Key;
                dayVoc += piece.Key * (double)piece.Value;
            }
            // Day-weighted mean: 181 days at 250 and 184 days at 100 give (45,250 + 18,400) / 365
            // ≈ 174.4 g/L. When no days are covered the content is zero, so emissions are zero.
            double voc = days > 0 ? dayVoc / days : 0;
            // square feet repainted a year -> gallons -> pounds (3.785 liters a gallon, 454 grams a pound)
            double area = openedProject.ResUnits * _residentialArea + openedProject.NonResSquareFootage / 1000 * _nonResidentialArea;
            // Example: 100 units at 200 square feet plus 50,000 nonresidential square feet at 100
            // per thousand give 25,000 square feet; at 250 square feet a gallon that is 100
            // gallons.
            double gallons = _coveragePerGallon > 0 ? area / _coveragePerGallon : 0;
            double[] yearly = new double[7];
            // Only the first of the seven pollutant slots is filled. Continuing the example at 250
            // g/L, 100 × 3.785 × 250 / 454 ≈ 208.4 pounds a year.
            yearly[0] = gallons * 3.785 * voc / 454;
            // About 0.571 pounds a day in the example; this one array is passed as both the summer
            // and the winter day, so both seasons get the same figures.
            double[] day = AreaSourceRows.Scale(yearly, 1 / 365.0);
            // All three description lists get the mitigation text before the rows are built.
            AreaSourceRows.AddMitigation("Architectural Coatings", _mitigationOn, _mitigationPercent, summerDesc, winterDesc, annualDesc);
            // Yearly pounds divided by 2000 give tons a year for the annual rows, about 0.104 in
            // the example.
            return AreaSourceRows.Build("Architectural Coatings", day, day, AreaSourceRows.Scale(yearly, 1 / 2000.0), _mitigationOn, _mitigationPercent);
        }

        /// <summary>
        /// Each input goes to AreaSourceRows.AddChange with its default, its current value and the
        /// unit text shown after it; the mitigation pair goes to AddMitigationChanges.
        /// </summary>
        public void ChangesToDefaults(AreaSourceCoating defaultValues, ref List<OutputTextLineItem> changesToDefaults)
        {
            AreaSourceRows.AddChange(changesToDefaults, "Residential area repainted", defaultValues.ResidentialArea, _residentialArea, " square feet per unit per year");
            AreaSourceRows.AddChange(changesToDefaults, "Nonresidential area repainted", defaultValues.NonResidentialArea, _nonResidentialArea, " square feet per 1000 square feet per year");
            AreaSourceRows.AddChange(changesToDefaults, "Coating coverage", defaultValues.CoveragePerGallon, _coveragePerGallon, " square feet per gallon");
            AreaSourceRows.AddMitigationChanges(changesToDefaults, "Architectural coatings", defaultValues.MitigationOn, _mitigationOn, defaultValues.MitigationPercent, _mitigationPercent);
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

        /// <summary>
        /// Writes only the child elements; the serializer writes the wrapper element, which ReadXml
        /// consumes itself. The element order here is the order ReadXml expects.
        /// </summary>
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
        /// <summary>
        /// Starts empty rather than null, so a new rule still has a string for WriteXml.
        /// </summary>
        private string _groupID = string.Empty;
        /// <summary>
        /// With EndDate, bounds this limit; CalcEmissions passes the rule list to
        /// EmissionCalc.CalcRuleDays together with the target year's first and last day.
        /// </summary>
        private DateTime _startDate;
        private DateTime _endDate;
        /// <summary>
        /// Grams per liter; the value CalcEmissions averages by days.
        /// </summary>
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
            // WriteValue writes the DateTime in XML date-time form, which
            // ReadElementContentAsDateTime parses back.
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
