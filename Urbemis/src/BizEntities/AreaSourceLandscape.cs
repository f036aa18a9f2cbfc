/*
 * Holds the landscape equipment inputs for an area-source run and turns them into six report rows.
 * CalcEmissions multiplies the seven factors by the project's residential units to get pounds a
 * day, and spreads that over the days of use for the annual figure. It passes both, with an
 * all-zero winter, to AreaSourceRows.Build, and appends mitigation text to the caller's lists.
 * ChangesToDefaults compares every input with a defaults instance and adds a line for each
 * difference. The XML members write and read the ten values as child elements in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// Landscape equipment: days of use a year, factors in pounds per residential unit a day, and one
    /// mitigation measure.
    /// </summary>
    [Serializable()]
    public class AreaSourceLandscape : IXmlSerializable
    {
        /// <summary>
        /// Namespace of every child element written and read below; ReadXml finds an element only
        /// when the namespace matches the one WriteXml used.
        /// </summary>
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private float _daysPerYear;
        private float _rog;
        private float _nox;
        private float _co;
        private float _so2;
        private float _pm10;
        private float _pm25;
        private float _co2;
        private bool _mitigationOn;
        /// <summary>
        /// Read as a percent: with the measure on, mitigated rows are the unmitigated ones times (1
        /// - percent / 100), so 0 leaves them unchanged and 100 makes them zero.
        /// </summary>
        private float _mitigationPercent;

        public float DaysPerYear
        {
            get { return _daysPerYear; }
            set { _daysPerYear = value; }
        }
        public float ROG
        {
            get { return _rog; }
            set { _rog = value; }
        }
        public float NOX
        {
            get { return _nox; }
            set { _nox = value; }
        }
        public float CO
        {
            get { return _co; }
            set { _co = value; }
        }
        public float SO2
        {
            get { return _so2; }
            set { _so2 = value; }
        }
        public float PM10
        {
            get { return _pm10; }
            set { _pm10 = value; }
        }
        public float PM25
        {
            get { return _pm25; }
            set { _pm25 = value; }
        }
        public float CO2
        {
            get { return _co2; }
            set { _co2 = value; }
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
        public OutputAreaSourceDetailItem[] CalcEmissions(Project openedProject, ref List<OutputAreaSourceMit> summerDesc, ref List<OutputAreaSourceMit> annualDesc)
        {
            // Pounds a day: each factor times the residential units, e.g. ROG 0.05 x 100 units =
            // 5.
            double[] summer = AreaSourceRows.Scale(Factors(), openedProject.ResUnits);
            // Mitigation text goes to the summer and annual lists only; this method takes no
            // winter list.
            AreaSourceRows.AddMitigation("Landscape", _mitigationOn, _mitigationPercent, summerDesc, annualDesc);
            // Winter is a fresh array of seven zeros, so both winter rows come out 0. Annual is
            // the daily figure times the days of use over 2000 pounds a ton: 5 x 180 / 2000 =
            // 0.45. With 20% mitigation on, the mitigated summer and annual rows become 4 and
            // 0.36.
            return AreaSourceRows.Build("Landscape", summer, new double[7], AreaSourceRows.Scale(summer, _daysPerYear / 2000.0), _mitigationOn, _mitigationPercent);
        }

        /// <summary>
        /// Adds a line for each input that differs from defaultValues: days of use, then the seven
        /// factors, then the mitigation switch and percent. Equal values add nothing.
        /// </summary>
        public void ChangesToDefaults(AreaSourceLandscape defaultValues, ref List<OutputTextLineItem> changesToDefaults)
        {
            AreaSourceRows.AddChange(changesToDefaults, "Landscape equipment days of use", defaultValues.DaysPerYear, _daysPerYear, " days per year");
            AreaSourceRows.AddFactorChanges(changesToDefaults, "Landscape", defaultValues.Factors(), Factors(), " pounds per unit per day");
            AreaSourceRows.AddMitigationChanges(changesToDefaults, "Landscape", defaultValues.MitigationOn, _mitigationOn, defaultValues.MitigationPercent, _mitigationPercent);
        }

        /// <summary>
        /// Widens the float factors to doubles in the pollutant order AreaSourceRows expects, ROG
        /// first and CO2 last.
        /// </summary>
        private double[] Factors()
        {
            return new double[] { _rog, _nox, _co, _so2, _pm10, _pm25, _co2 };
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
            // Steps inside the wrapper element. Each ReadElementContentAs call below throws if the
            // next element's name or namespace is not the one it names, so a reordered or missing
            // element fails the whole read.
            reader.ReadStartElement();
            _daysPerYear = reader.ReadElementContentAsFloat("DaysPerYear", _tns);
            _rog = reader.ReadElementContentAsFloat("ROG", _tns);
            _nox = reader.ReadElementContentAsFloat("NOX", _tns);
            _co = reader.ReadElementContentAsFloat("CO", _tns);
            _so2 = reader.ReadElementContentAsFloat("SO2", _tns);
            _pm10 = reader.ReadElementContentAsFloat("PM10", _tns);
            _pm25 = reader.ReadElementContentAsFloat("PM25", _tns);
            _co2 = reader.ReadElementContentAsFloat("CO2", _tns);
            _mitigationOn = reader.ReadElementContentAsBoolean("MitigationOn", _tns);
            _mitigationPercent = reader.ReadElementContentAsFloat("MitigationPercent", _tns);
            // Consumes the wrapper's end tag so the caller's reader is left past this object.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the child elements; the serializer opens and closes the wrapper element
        /// around this call.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("DaysPerYear", _tns);
            writer.WriteValue(_daysPerYear);
            writer.WriteEndElement();
            writer.WriteStartElement("ROG", _tns);
            writer.WriteValue(_rog);
            writer.WriteEndElement();
            writer.WriteStartElement("NOX", _tns);
            writer.WriteValue(_nox);
            writer.WriteEndElement();
            writer.WriteStartElement("CO", _tns);
            writer.WriteValue(_co);
            writer.WriteEndElement();
            writer.WriteStartElement("SO2", _tns);
            writer.WriteValue(_so2);
            writer.WriteEndElement();
            writer.WriteStartElement("PM10", _tns);
            writer.WriteValue(_pm10);
            writer.WriteEndElement();
            writer.WriteStartElement("PM25", _tns);
            writer.WriteValue(_pm25);
            writer.WriteEndElement();
            writer.WriteStartElement("CO2", _tns);
            writer.WriteValue(_co2);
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
}
