/*
 * Turns the land uses' natural gas use into six report rows, and holds the helpers the area-source
 * modules share to build rows and changes-to-defaults text. AreaSourceNatGas.CalcEmissions
 * converts monthly use into million cubic feet a day and multiplies the seven factors by it. It
 * passes the same daily figures for summer and winter, and a yearly figure, to
 * AreaSourceRows.Build. AreaSourceRows works on seven-entry pollutant arrays: Scale makes scaled
 * copies, and Build splits them into unmitigated and mitigated rows. The Add methods append
 * mitigation and change lines to lists the caller owns.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// Natural gas burned by the land uses: use per unit and per 1,000 square feet a month, factors in
    /// pounds per million cubic feet, and one mitigation measure.
    /// </summary>
    [Serializable()]
    public class AreaSourceNatGas : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private float _residentialUse;
        private float _nonResidentialUse;
        private float _rog;
        private float _nox;
        private float _co;
        private float _so2;
        private float _pm10;
        private float _pm25;
        private float _co2;
        private bool _mitigationOn;
        /// <summary>
        /// Read as a percent; with the measure on, Build multiplies the mitigated rows by (1 -
        /// percent / 100).
        /// </summary>
        private float _mitigationPercent;

        public float ResidentialUse
        {
            get { return _residentialUse; }
            set { _residentialUse = value; }
        }
        public float NonResidentialUse
        {
            get { return _nonResidentialUse; }
            set { _nonResidentialUse = value; }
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
        public OutputAreaSourceDetailItem[] CalcEmissions(Project openedProject, ref List<OutputAreaSourceMit> summerDesc, ref List<OutputAreaSourceMit> winterDesc, ref List<OutputAreaSourceMit> annualDesc)
        {
            // cubic feet a month -> million cubic feet a day
            double mmcfPerDay = (openedProject.ResUnits * _residentialUse + openedProject.NonResSquareFootage / 1000 * _nonResidentialUse) * 12 / 365 / 1000000;
            // Worked through: 100 units at 4000 cubic feet and 50,000 square feet at 2000 cubic
            // feet per 1000 make 500,000 a month. Then x 12 / 365 / 1,000,000 gives about 0.0164
            // million cubic feet a day, and a NOX factor of 100 gives about 1.64 pounds a day.
            double[] day = AreaSourceRows.Scale(Factors(), mmcfPerDay);
            // The measure's line goes to all three lists, since every season carries emissions
            // here.
            AreaSourceRows.AddMitigation("Natural Gas", _mitigationOn, _mitigationPercent, summerDesc, winterDesc, annualDesc);
            // Summer and winter share one daily array; Build scales each row into a new array, so
            // neither is changed. Annual is daily x 365 / 2000: 1.64 pounds a day gives about 0.3
            // a year.
            return AreaSourceRows.Build("Natural Gas", day, day, AreaSourceRows.Scale(day, 365.0 / 2000), _mitigationOn, _mitigationPercent);
        }

        /// <summary>
        /// Adds a line for each input that differs from defaultValues, in this order: residential
        /// use, nonresidential use, the seven factors, mitigation. Identical inputs add nothing.
        /// </summary>
        public void ChangesToDefaults(AreaSourceNatGas defaultValues, ref List<OutputTextLineItem> changesToDefaults)
        {
            AreaSourceRows.AddChange(changesToDefaults, "Residential natural gas use", defaultValues.ResidentialUse, _residentialUse, " cubic feet per unit per month");
            AreaSourceRows.AddChange(changesToDefaults, "Nonresidential natural gas use", defaultValues.NonResidentialUse, _nonResidentialUse, " cubic feet per 1000 square feet per month");
            AreaSourceRows.AddFactorChanges(changesToDefaults, "Natural gas", defaultValues.Factors(), Factors(), " pounds per million cubic feet");
            AreaSourceRows.AddMitigationChanges(changesToDefaults, "Natural gas", defaultValues.MitigationOn, _mitigationOn, defaultValues.MitigationPercent, _mitigationPercent);
        }

        /// <summary>
        /// Same order as AreaSourceRows._names, so entry i here is the pollutant printed as
        /// _names[i].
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
            // The two use amounts come before the factors, as WriteXml writes them; a mismatch
            // throws rather than skipping an element.
            reader.ReadStartElement();
            _residentialUse = reader.ReadElementContentAsFloat("ResidentialUse", _tns);
            _nonResidentialUse = reader.ReadElementContentAsFloat("NonResidentialUse", _tns);
            _rog = reader.ReadElementContentAsFloat("ROG", _tns);
            _nox = reader.ReadElementContentAsFloat("NOX", _tns);
            _co = reader.ReadElementContentAsFloat("CO", _tns);
            _so2 = reader.ReadElementContentAsFloat("SO2", _tns);
            _pm10 = reader.ReadElementContentAsFloat("PM10", _tns);
            _pm25 = reader.ReadElementContentAsFloat("PM25", _tns);
            _co2 = reader.ReadElementContentAsFloat("CO2", _tns);
            _mitigationOn = reader.ReadElementContentAsBoolean("MitigationOn", _tns);
            _mitigationPercent = reader.ReadElementContentAsFloat("MitigationPercent", _tns);
            reader.ReadEndElement();
        }

        /// <summary>
        /// The wrapper element belongs to the serializer; only the eleven children are written
        /// here, each in the namespace ReadXml expects.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("ResidentialUse", _tns);
            writer.WriteValue(_residentialUse);
            writer.WriteEndElement();
            writer.WriteStartElement("NonResidentialUse", _tns);
            writer.WriteValue(_nonResidentialUse);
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

    /// <summary>
    /// Shared by the area modules (AddChange by the vehicle report too). Pollutant arrays are ordered
    /// ROG, NOX, CO, SO2, PM10, PM25, CO2.
    /// </summary>
    internal static class AreaSourceRows
    {
        /// <summary>
        /// Labels for the change lines, in the pollutant order of every array in this class; PM2.5
        /// is spelled as printed, not as the property name.
        /// </summary>
        private static readonly string[] _names = { "ROG", "NOX", "CO", "SO2", "PM10", "PM2.5", "CO2" };

        /// <summary>
        /// Six new rows in AreaSource.BlankEmissions' order; each mitigated row is its unmitigated row
        /// x (1 - percent / 100) when the measure is on.
        /// </summary>
        internal static OutputAreaSourceDetailItem[] Build(string itemDesc, double[] summer, double[] winter, double[] annual, bool mitigationOn, float mitigationPercent)
        {
            // Share of emissions left after mitigation: 25 percent with the measure on gives 0.75.
            // With the measure off it is 1 whatever the percent, so the mitigated rows equal the
            // unmitigated ones.
            double mitigatedShare = mitigationOn ? 1 - mitigationPercent / 100.0 : 1;
            double[][] seasons = { summer, winter, annual };
            OutputAreaSourceDetailItem[] rows = new OutputAreaSourceDetailItem[6];
            for (int i = 0; i < 6; i++)
            {
                // i / 2 picks the season and an odd i picks the mitigated copy: i = 3 is winter x
                // mitigatedShare, i = 4 is annual unmitigated. Each season array needs at least
                // seven entries for the reads below.
                double[] v = Scale(seasons[i / 2], i % 2 == 1 ? mitigatedShare : 1);
                OutputAreaSourceDetailItem row = new OutputAreaSourceDetailItem();
                row.ItemDesc = itemDesc;
                row.ROG = v[0];
                row.NOX = v[1];
                row.CO = v[2];
                row.SO2 = v[3];
                row.PM10 = v[4];
                row.PM25 = v[5];
                row.CO2 = v[6];
                rows[i] = row;
            }
            return rows;
        }

        /// <summary>
        /// Returns a new array and leaves values as it was; an empty input gives an empty result.
        /// </summary>
        internal static double[] Scale(double[] values, double factor)
        {
            double[] result = new double[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                result[i] = values[i] * factor;
            }
            return result;
        }

        /// <summary>
        /// Does nothing when the measure is off. Otherwise each list gets its own item, with text
        /// like "Natural Gas: 20% reduction" and the percent in the current culture's format.
        /// </summary>
        internal static void AddMitigation(string itemDesc, bool mitigationOn, float mitigationPercent, params List<OutputAreaSourceMit>[] lists)
        {
            if (!mitigationOn)
                return;
            foreach (List<OutputAreaSourceMit> list in lists)
            {
                OutputAreaSourceMit item = new OutputAreaSourceMit();
                item.ItemDesc = itemDesc + ": " + mitigationPercent.ToString() + "% reduction";
                list.Add(item);
            }
        }

        /// <summary>
        /// Adds "what changed from A units to B units" when the two values differ.
        /// </summary>
        internal static void AddChange(List<OutputTextLineItem> changes, string what, object defaultValue, object value, string units)
        {
            // object.Equals on the boxed values is true only when both have the same type and
            // value, so a float never matches a double and callers pass matching types.
            if (defaultValue.Equals(value))
                return;
            OutputTextLineItem line = new OutputTextLineItem();
            // The units follow both values, e.g. "Landscape equipment days of use changed from 180
            // days per year to 200 days per year".
            line.ItemDesc = what + " changed from " + defaultValue.ToString() + units + " to " + value.ToString() + units;
            changes.Add(line);
        }

        internal static void AddFactorChanges(List<OutputTextLineItem> changes, string what, double[] defaultFactors, double[] factors, string units)
        {
            // Runs over all seven labels, so both factor arrays need seven entries; each differing
            // factor gets its own line.
            for (int i = 0; i < _names.Length; i++)
            {
                // the factors are floats: back to float so that they print as entered
                AddChange(changes, what + " " + _names[i] + " emission factor", (float)defaultFactors[i], (float)factors[i], units);
            }
        }

        internal static void AddMitigationChanges(List<OutputTextLineItem> changes, string what, bool defaultOn, bool on, float defaultPercent, float percent)
        {
            // The switch is compared as the strings on and off, with empty units, so the line
            // reads "... mitigation changed from off to on". The percent line is checked
            // separately, even when the switch is unchanged.
            AddChange(changes, what + " mitigation", defaultOn ? "on" : "off", on ? "on" : "off", "");
            AddChange(changes, what + " mitigation reduction", defaultPercent, percent, " percent");
        }
    }
}
