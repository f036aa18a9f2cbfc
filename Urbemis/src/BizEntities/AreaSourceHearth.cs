/*
 * Turns hearth shares of residential units into winter and annual emissions and holds the
 * per-appliance data that this calculation reads, all serializable to XML.
 * AreaSourceHearth.CalcEmissions takes the project's wood-stove, wood-fireplace and gas-fireplace
 * records and its stove-type list. It computes the year's wood in tons and gas in million cubic
 * feet, then multiplies by per-unit factors in the order ROG, NOX, CO, SO2, PM10, PM25, CO2. For
 * the winter day, each source is spread over its own days of use. Summer is all zeros, and
 * mitigation text goes only to the winter and annual lists. Each class writes its child elements
 * in one namespace and reads them back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// Shares of the residential units (whole percents) with a wood stove, a wood fireplace or a gas
    /// fireplace, and one mitigation measure.
    /// </summary>
    [Serializable()]
    public class AreaSourceHearth : IXmlSerializable
    {
        /// <summary>
        /// Every child element is written and read in this namespace; a mismatch makes ReadXml
        /// reject the element.
        /// </summary>
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        /// <summary>
        /// Whole percents from 0 to 100, divided by 100 in CalcEmissions and applied to ResUnits.
        /// </summary>
        private float _woodStoves;
        private float _woodFireplaces;
        /// <summary>
        /// Whole percent applied separately to single-family and multi-family units, not to
        /// ResUnits.
        /// </summary>
        private float _gasFireplaces;
        private bool _mitigationOn;
        /// <summary>
        /// Passed with MitigationOn to AreaSourceRows for the mitigated rows and the mitigation
        /// text.
        /// </summary>
        private float _mitigationPercent;

        public float WoodStoves
        {
            get { return _woodStoves; }
            set { _woodStoves = value; }
        }
        public float WoodFireplaces
        {
            get { return _woodFireplaces; }
            set { _woodFireplaces = value; }
        }
        public float GasFireplaces
        {
            get { return _gasFireplaces; }
            set { _gasFireplaces = value; }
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
        public OutputAreaSourceDetailItem[] CalcEmissions(Project openedProject, ref List<OutputAreaSourceMit> winterDesc, ref List<OutputAreaSourceMit> annualDesc)
        {
            // The appliance records come from the project; this object holds only the shares and
            // mitigation.
            AreaSourceWoodStove stats = openedProject.AreaSource.WoodStoveStats;
            AreaSourceWoodFireplace fireplace = openedProject.AreaSource.WoodFireplace;
            AreaSourceNGFireplace gas = openedProject.AreaSource.NaturalGasFireplace;
            // Wood (tons a year) and gas (million cubic feet a year) as UrbemisSingleRun.CalculateHearthUsages
            // computes them: a cord is PoundsInCord / 2000 tons, gas is 1,020 Btu a cubic foot.
            double stoveTons = 0, fireplaceTons = 0;
            // Stove count × cords per stove × tons per cord. Example: 200 units at 10% are 20
            // stoves; 1.5 cords each at 3,000 pounds a cord (1.5 tons) give 45 tons a year. With
            // zero days of use the wood stays zero.
            if (stats.WoodStoveUsage > 0.0)
                stoveTons = stats.WoodBurned * (Convert.ToDouble(stats.PoundsInCord) / 2000) * (openedProject.ResUnits * (_woodStoves / 100.0f));
            // Same as the stove path, using the fireplace's own cords, pounds in a cord and days
            // of use, with the fireplace share.
            if (fireplace.WoodStoveUsage > 0.0)
                fireplaceTons = fireplace.WoodBurned * (Convert.ToDouble(fireplace.PoundsInCord) / 2000) * (openedProject.ResUnits * (_woodFireplaces / 100.0f));
            // Hours × days × Btu an hour give Btu a year per unit; dividing by 1,020 Btu a cubic
            // foot and by 1,000,000 gives million cubic feet. Example: 2 h × 100 days × 30,000
            // Btu/h = 6,000,000 Btu per unit; 20 units (100 at 20%) burn 120,000,000 Btu, about
            // 0.118 million cubic feet.
            double sfGas = gas.SFUsagePerDay * gas.SFUsagePerYear * gas.SFStoveSize * openedProject.SingleFamilyUnits * (_gasFireplaces / 100.0f) / (1000000.0 * 1020);
            // Multi-family units use their own hours, days and size, but both gas totals share one
            // factor set.
            double mfGas = gas.MFUsagePerDay * gas.MFUsagePerYear * gas.MFStoveSize * openedProject.MultiFamilyUnits * (_gasFireplaces / 100.0f) / (1000000.0 * 1020);

            // pounds per ton: the stove types weighted by their share of the stoves
            double[] stoveFactors = new double[7];
            // Shares are not rescaled, so the sum is a true weighted average only when
            // StovePercent adds up to one over all types. Example: 0.6 × 50 + 0.4 × 10 = 34 pounds
            // of ROG per ton. An empty list leaves every stove factor zero, so stoves then add
            // nothing.
            foreach (AreaSourceWoodStoveType stove in openedProject.AreaSource.WoodStoves)
            {
                // Index i joins the stove, fireplace and gas factors, so all three arrays must
                // list the pollutants in the same order.
                double[] f = { stove.ROG, stove.NOX, stove.CO, stove.SO2, stove.PM10, stove.PM25, stove.CO2 };
                for (int i = 0; i < 7; i++)
                {
                    stoveFactors[i] += stove.StovePercent * f[i];
                }
            }
            // Fireplace factors are pounds per ton, matching fireplaceTons; gas factors are pounds
            // per million cubic feet, matching sfGas and mfGas.
            double[] fireplaceFactors = { fireplace.ROG, fireplace.NOX, fireplace.CO, fireplace.SO2, fireplace.PM10, fireplace.PM25, fireplace.CO2 };
            double[] gasFactors = { gas.ROG, gas.NOX, gas.CO, gas.SO2, gas.PM10, gas.PM25, gas.CO2 };

            // winter pounds a day: each year total spread over its days of use; no summer burning
            double[] winter = new double[7], annual = new double[7];
            for (int i = 0; i < 7; i++)
            {
                // Each source's yearly pounds are divided by its own days of use: wood stoves and
                // fireplaces by their WoodStoveUsage, gas by SFUsagePerYear and MFUsagePerYear.
                // Example: 45 tons × 34 pounds a ton = 1,530 pounds over 90 days is 17 pounds a
                // winter day.
                winter[i] = PerDay(stoveTons * stoveFactors[i], stats.WoodStoveUsage) + PerDay(fireplaceTons * fireplaceFactors[i], fireplace.WoodStoveUsage)
                    + PerDay(sfGas * gasFactors[i], gas.SFUsagePerYear) + PerDay(mfGas * gasFactors[i], gas.MFUsagePerYear);
                // Sums the same yearly pounds and divides by 2000 for tons, with no use of the
                // days of use: 1,530 pounds gives 0.765 tons.
                annual[i] = (stoveTons * stoveFactors[i] + fireplaceTons * fireplaceFactors[i] + (sfGas + mfGas) * gasFactors[i]) / 2000;
            }
            // Only the winter and annual lists get mitigation text, consistent with the zero
            // summer rows.
            AreaSourceRows.AddMitigation("Hearth", _mitigationOn, _mitigationPercent, winterDesc, annualDesc);
            // A new zero array is passed as the summer day, so every summer row is zero.
            return AreaSourceRows.Build("Hearth", new double[7], winter, annual, _mitigationOn, _mitigationPercent);
        }

        /// <summary>
        /// Zero or negative days give zero instead of a division, so a source with no days of use
        /// adds nothing to the winter day.
        /// </summary>
        private static double PerDay(double yearly, float daysOfUse)
        {
            return daysOfUse > 0 ? yearly / daysOfUse : 0;
        }

        /// <summary>
        /// Each percent goes to AreaSourceRows.AddChange with its default and the unit text; the
        /// mitigation pair goes to AddMitigationChanges.
        /// </summary>
        public void ChangesToDefaults(AreaSourceHearth defaultValues, ref List<OutputTextLineItem> changesToDefaults)
        {
            AreaSourceRows.AddChange(changesToDefaults, "Residential units with wood stoves", defaultValues.WoodStoves, _woodStoves, " percent");
            AreaSourceRows.AddChange(changesToDefaults, "Residential units with wood fireplaces", defaultValues.WoodFireplaces, _woodFireplaces, " percent");
            AreaSourceRows.AddChange(changesToDefaults, "Residential units with natural gas fireplaces", defaultValues.GasFireplaces, _gasFireplaces, " percent");
            AreaSourceRows.AddMitigationChanges(changesToDefaults, "Hearth", defaultValues.MitigationOn, _mitigationOn, defaultValues.MitigationPercent, _mitigationPercent);
        }

        #region IXmlSerializable Members
        /// <summary>
        /// Null is the usual answer for IXmlSerializable; the schema comes from nowhere else in
        /// this class.
        /// </summary>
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
            _woodStoves = reader.ReadElementContentAsFloat("WoodStoves", _tns);
            _woodFireplaces = reader.ReadElementContentAsFloat("WoodFireplaces", _tns);
            _gasFireplaces = reader.ReadElementContentAsFloat("GasFireplaces", _tns);
            _mitigationOn = reader.ReadElementContentAsBoolean("MitigationOn", _tns);
            _mitigationPercent = reader.ReadElementContentAsFloat("MitigationPercent", _tns);
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the child elements; the serializer writes the wrapper element. Adding a
        /// field means adding it at the same place here and in ReadXml.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("WoodStoves", _tns);
            writer.WriteValue(_woodStoves);
            writer.WriteEndElement();
            writer.WriteStartElement("WoodFireplaces", _tns);
            writer.WriteValue(_woodFireplaces);
            writer.WriteEndElement();
            writer.WriteStartElement("GasFireplaces", _tns);
            writer.WriteValue(_gasFireplaces);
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
    /// One wood-stove type: its share of the stoves (a fraction of one) and its factors in pounds per
    /// ton of wood.
    /// </summary>
    [Serializable()]
    public class AreaSourceWoodStoveType : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        /// <summary>
        /// Starts empty so WriteXml has a string to write for a new stove type.
        /// </summary>
        private string _description = string.Empty;
        /// <summary>
        /// A fraction such as 0.6, multiplied straight into each factor; unlike the hearth shares
        /// it is not divided by 100.
        /// </summary>
        private float _stovePercent;
        /// <summary>
        /// This and the six factors below are pounds per ton of wood. CalcEmissions weights each
        /// one by StovePercent and adds it into the slot of the same pollutant.
        /// </summary>
        private float _rog;
        private float _nox;
        private float _co;
        private float _so2;
        private float _pm10;
        private float _pm25;
        private float _co2;

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public float StovePercent
        {
            get { return _stovePercent; }
            set { _stovePercent = value; }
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
            _description = reader.ReadElementContentAsString("Description", _tns);
            _stovePercent = reader.ReadElementContentAsFloat("StovePercent", _tns);
            _rog = reader.ReadElementContentAsFloat("ROG", _tns);
            _nox = reader.ReadElementContentAsFloat("NOX", _tns);
            _co = reader.ReadElementContentAsFloat("CO", _tns);
            _so2 = reader.ReadElementContentAsFloat("SO2", _tns);
            _pm10 = reader.ReadElementContentAsFloat("PM10", _tns);
            _pm25 = reader.ReadElementContentAsFloat("PM25", _tns);
            _co2 = reader.ReadElementContentAsFloat("CO2", _tns);
            reader.ReadEndElement();
        }

        /// <summary>
        /// Element order here must match ReadXml, since each read names the element it expects
        /// next.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Description", _tns);
            writer.WriteValue(_description);
            writer.WriteEndElement();
            writer.WriteStartElement("StovePercent", _tns);
            writer.WriteValue(_stovePercent);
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
        }
        #endregion
    }

    /// <summary>
    /// Wood burned per stove: cords a year, days of use a year and pounds in a cord.
    /// </summary>
    [Serializable()]
    public class AreaSourceWoodStove : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        /// <summary>
        /// Cords burned a year by one stove; times tons per cord and the stove count, this gives
        /// the year's wood.
        /// </summary>
        private float _woodBurned;
        /// <summary>
        /// Days of use a year: zero turns stove emissions off, and any positive value divides the
        /// year's pounds to give the winter day.
        /// </summary>
        private float _woodStoveUsage;
        /// <summary>
        /// Divided by 2000 to turn cords into tons.
        /// </summary>
        private float _poundsInCord;

        public float WoodBurned
        {
            get { return _woodBurned; }
            set { _woodBurned = value; }
        }
        public float WoodStoveUsage
        {
            get { return _woodStoveUsage; }
            set { _woodStoveUsage = value; }
        }
        public float PoundsInCord
        {
            get { return _poundsInCord; }
            set { _poundsInCord = value; }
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
            _woodBurned = reader.ReadElementContentAsFloat("WoodBurned", _tns);
            _woodStoveUsage = reader.ReadElementContentAsFloat("WoodStoveUsage", _tns);
            _poundsInCord = reader.ReadElementContentAsFloat("PoundsInCord", _tns);
            reader.ReadEndElement();
        }

        /// <summary>
        /// Same order as ReadXml: wood burned, days of use, pounds in a cord.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("WoodBurned", _tns);
            writer.WriteValue(_woodBurned);
            writer.WriteEndElement();
            writer.WriteStartElement("WoodStoveUsage", _tns);
            writer.WriteValue(_woodStoveUsage);
            writer.WriteEndElement();
            writer.WriteStartElement("PoundsInCord", _tns);
            writer.WriteValue(_poundsInCord);
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Wood burned per fireplace (cords a year, days of use a year, pounds in a cord) and its factors
    /// in pounds per ton of wood.
    /// </summary>
    [Serializable()]
    public class AreaSourceWoodFireplace : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        /// <summary>
        /// Cords a year per fireplace, scaled like the stove's by tons per cord and the fireplace
        /// count.
        /// </summary>
        private float _woodBurned;
        /// <summary>
        /// Days of use for fireplaces, despite the stove name: zero turns fireplace emissions off,
        /// otherwise it divides the year's pounds for the winter day.
        /// </summary>
        private float _woodStoveUsage;
        /// <summary>
        /// Divided by 2000 to turn cords into tons.
        /// </summary>
        private float _poundsInCord;
        /// <summary>
        /// This and the six factors below are pounds per ton of wood, used directly without
        /// weighting.
        /// </summary>
        private float _rog;
        private float _nox;
        private float _co;
        private float _so2;
        private float _pm10;
        private float _pm25;
        private float _co2;

        public float WoodBurned
        {
            get { return _woodBurned; }
            set { _woodBurned = value; }
        }
        public float WoodStoveUsage
        {
            get { return _woodStoveUsage; }
            set { _woodStoveUsage = value; }
        }
        public float PoundsInCord
        {
            get { return _poundsInCord; }
            set { _poundsInCord = value; }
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
            _woodBurned = reader.ReadElementContentAsFloat("WoodBurned", _tns);
            _woodStoveUsage = reader.ReadElementContentAsFloat("WoodStoveUsage", _tns);
            _poundsInCord = reader.ReadElementContentAsFloat("PoundsInCord", _tns);
            _rog = reader.ReadElementContentAsFloat("ROG", _tns);
            _nox = reader.ReadElementContentAsFloat("NOX", _tns);
            _co = reader.ReadElementContentAsFloat("CO", _tns);
            _so2 = reader.ReadElementContentAsFloat("SO2", _tns);
            _pm10 = reader.ReadElementContentAsFloat("PM10", _tns);
            _pm25 = reader.ReadElementContentAsFloat("PM25", _tns);
            _co2 = reader.ReadElementContentAsFloat("CO2", _tns);
            reader.ReadEndElement();
        }

        /// <summary>
        /// Element order here must match ReadXml.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("WoodBurned", _tns);
            writer.WriteValue(_woodBurned);
            writer.WriteEndElement();
            writer.WriteStartElement("WoodStoveUsage", _tns);
            writer.WriteValue(_woodStoveUsage);
            writer.WriteEndElement();
            writer.WriteStartElement("PoundsInCord", _tns);
            writer.WriteValue(_poundsInCord);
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
        }
        #endregion
    }

    /// <summary>
    /// Gas fireplace use of single- and multi-family units (hours a day, days a year, Btu an hour) and
    /// its factors in pounds per million cubic feet.
    /// </summary>
    [Serializable()]
    public class AreaSourceNGFireplace : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        /// <summary>
        /// Hours a day of single-family use; times days a year and Btu an hour, this gives Btu a
        /// year per unit.
        /// </summary>
        private float _sfUsagePerDay;
        /// <summary>
        /// Days a year of use. It multiplies the yearly gas and is also the divisor for the winter
        /// day, so it cancels out of the winter figure whenever it is positive.
        /// </summary>
        private float _sfUsagePerYear;
        /// <summary>
        /// Btu an hour of one fireplace, turned into cubic feet at 1,020 Btu each.
        /// </summary>
        private float _sfStoveSize;
        private float _mfUsagePerDay;
        /// <summary>
        /// Multi-family days a year, which also cancel out of the multi-family winter figure when
        /// positive.
        /// </summary>
        private float _mfUsagePerYear;
        private float _mfStoveSize;
        /// <summary>
        /// This and the six factors below are pounds per million cubic feet, applied to
        /// single-family and multi-family gas alike.
        /// </summary>
        private float _rog;
        private float _nox;
        private float _co;
        private float _so2;
        private float _pm10;
        private float _pm25;
        private float _co2;

        public float SFUsagePerDay
        {
            get { return _sfUsagePerDay; }
            set { _sfUsagePerDay = value; }
        }
        public float SFUsagePerYear
        {
            get { return _sfUsagePerYear; }
            set { _sfUsagePerYear = value; }
        }
        public float SFStoveSize
        {
            get { return _sfStoveSize; }
            set { _sfStoveSize = value; }
        }
        public float MFUsagePerDay
        {
            get { return _mfUsagePerDay; }
            set { _mfUsagePerDay = value; }
        }
        public float MFUsagePerYear
        {
            get { return _mfUsagePerYear; }
            set { _mfUsagePerYear = value; }
        }
        public float MFStoveSize
        {
            get { return _mfStoveSize; }
            set { _mfStoveSize = value; }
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
            _sfUsagePerDay = reader.ReadElementContentAsFloat("SFUsagePerDay", _tns);
            _sfUsagePerYear = reader.ReadElementContentAsFloat("SFUsagePerYear", _tns);
            _sfStoveSize = reader.ReadElementContentAsFloat("SFStoveSize", _tns);
            _mfUsagePerDay = reader.ReadElementContentAsFloat("MFUsagePerDay", _tns);
            _mfUsagePerYear = reader.ReadElementContentAsFloat("MFUsagePerYear", _tns);
            _mfStoveSize = reader.ReadElementContentAsFloat("MFStoveSize", _tns);
            _rog = reader.ReadElementContentAsFloat("ROG", _tns);
            _nox = reader.ReadElementContentAsFloat("NOX", _tns);
            _co = reader.ReadElementContentAsFloat("CO", _tns);
            _so2 = reader.ReadElementContentAsFloat("SO2", _tns);
            _pm10 = reader.ReadElementContentAsFloat("PM10", _tns);
            _pm25 = reader.ReadElementContentAsFloat("PM25", _tns);
            _co2 = reader.ReadElementContentAsFloat("CO2", _tns);
            reader.ReadEndElement();
        }

        /// <summary>
        /// Element order here must match ReadXml: single-family use, then multi-family use, then
        /// the seven factors.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("SFUsagePerDay", _tns);
            writer.WriteValue(_sfUsagePerDay);
            writer.WriteEndElement();
            writer.WriteStartElement("SFUsagePerYear", _tns);
            writer.WriteValue(_sfUsagePerYear);
            writer.WriteEndElement();
            writer.WriteStartElement("SFStoveSize", _tns);
            writer.WriteValue(_sfStoveSize);
            writer.WriteEndElement();
            writer.WriteStartElement("MFUsagePerDay", _tns);
            writer.WriteValue(_mfUsagePerDay);
            writer.WriteEndElement();
            writer.WriteStartElement("MFUsagePerYear", _tns);
            writer.WriteValue(_mfUsagePerYear);
            writer.WriteEndElement();
            writer.WriteStartElement("MFStoveSize", _tns);
            writer.WriteValue(_mfStoveSize);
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
        }
        #endregion
    }
}
