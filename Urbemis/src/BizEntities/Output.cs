/*
 * Holds a project's report results as lists for area sources, operational vehicles and
 * construction, split into summer, winter and annual sets with mitigated variants, plus text lines
 * and a table of integer settings keyed by name. Only the settings table goes through XML:
 * WriteXml writes it as a SettingCollection of Setting elements and ReadXml reads them back into
 * the same dictionary. The result lists are set and read through the properties and are not
 * touched by either XML method. The static Schema property builds the schema for the OutputRoot
 * element, and GetOutputSchema hands it to the serializer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Urbemis.BizEntities;
using System.Xml;
using System.Xml.Schema;
using System.IO;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// XmlRoot makes OutputRoot in the urbemis9 namespace the root element, and XmlSchemaProvider
    /// tells the XmlSerializer to get this type's schema from the static GetOutputSchema method
    /// named here.
    /// </summary>
    [System.Serializable()]
    [System.Xml.Serialization.XmlRoot(ElementName = "OutputRoot", Namespace = "http://urbemis.com/schemas/urbemis9", IsNullable = false)]
    [System.Xml.Serialization.XmlSchemaProvider("GetOutputSchema")]
    public class Output : BizBase, System.Xml.Serialization.IXmlSerializable
    {
        /// <summary>
        /// Namespace used to match and write Setting elements; Schema and GetOutputSchema repeat
        /// the same string as literals, so a change here has to be made in those places too.
        /// </summary>
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        /// <summary>
        /// Every list field starts empty, so a fresh Output returns empty lists rather than null;
        /// only a setter given null can make a getter return null.
        /// </summary>
        private List<OutputAreaSourceDetailItem> _areaSummer = new List<OutputAreaSourceDetailItem>();
        private List<OutputAreaSourceDetailItem> _areaWinter = new List<OutputAreaSourceDetailItem>();
        private List<OutputAreaSourceDetailItem> _areaSummerMit = new List<OutputAreaSourceDetailItem>();
        private List<OutputAreaSourceDetailItem> _areaWinterMit = new List<OutputAreaSourceDetailItem>();
        private List<OutputAreaSourceDetailItem> _areaAnnual = new List<OutputAreaSourceDetailItem>();
        private List<OutputAreaSourceDetailItem> _areaAnnualMit = new List<OutputAreaSourceDetailItem>();
        private List<OutputAreaSourceMit> _areaSummerMitDesc = new List<OutputAreaSourceMit>();
        private List<OutputAreaSourceMit> _areaWinterMitDesc = new List<OutputAreaSourceMit>();
        private List<OutputAreaSourceMit> _areaAnnualMitDesc = new List<OutputAreaSourceMit>();
        private List<OutputTextLineItem> _areaChangesToDefaults = new List<OutputTextLineItem>();

        private List<OutputOpVehDetailItem> _opVehSummer = new List<OutputOpVehDetailItem>();
        private List<OutputOpVehDetailItem> _opVehWinter = new List<OutputOpVehDetailItem>();
        private List<OutputOpVehDetailItem> _opVehSummerMit = new List<OutputOpVehDetailItem>();
        private List<OutputOpVehDetailItem> _opVehWinterMit = new List<OutputOpVehDetailItem>();
        private List<OutputOpVehDetailItem> _opVehAnnual = new List<OutputOpVehDetailItem>();
        private List<OutputOpVehDetailItem> _opVehAnnualMit = new List<OutputOpVehDetailItem>();
        private List<OutputTextLineItem> _opVehMitRes = new List<OutputTextLineItem>();
        private List<OutputTextLineItem> _opVehMitNonRes = new List<OutputTextLineItem>();
        private List<OutputTextLineItem> _opVehSummerMiscInfo = new List<OutputTextLineItem>();
        private List<OutputTextLineItem> _opVehWinterMiscInfo = new List<OutputTextLineItem>();
        private List<OutputTextLineItem> _opVehAnnualMiscInfo = new List<OutputTextLineItem>();
        private List<OutputOpVehLandUseItem> _opVehLandUse = new List<OutputOpVehLandUseItem>();
        private List<OutputOpVehLandUseItem> _opVehLandUseMit = new List<OutputOpVehLandUseItem>();
        private List<OutputOpVehVehicleItem> _opVehVehicle = new List<OutputOpVehVehicleItem>();
        private List<OutputOpVehTravelItem> _opVehTravel = new List<OutputOpVehTravelItem>();
        private List<OutputTextLineItem> _opVehChangesToDefaults = new List<OutputTextLineItem>();

        /// <summary>
        /// Keyed by the id attribute of each Setting element; it is created in the constructor,
        /// which ReadXml and the setting accessors depend on.
        /// </summary>
        private Dictionary<string, int> _settings;

        private List<OutputConstructionItem> _constDaily = new List<OutputConstructionItem>();
        private List<OutputConstructionItem> _constDailyMit = new List<OutputConstructionItem>();
        private List<OutputConstructionItem> _constAnnual = new List<OutputConstructionItem>();
        private List<OutputConstructionItem> _constAnnualMit = new List<OutputConstructionItem>();
        private List<OutputConstructionItem> _constSummaryDaily = new List<OutputConstructionItem>();
        private List<OutputConstructionItem> _constSummaryAnnual = new List<OutputConstructionItem>();
        private List<OutputConstructionTextItem> _constDesc = new List<OutputConstructionTextItem>();
        private List<OutputConstructionTextItem> _constMitDesc = new List<OutputConstructionTextItem>();

        private string _version;

        private OutputReportHeader _reportHeader = new OutputReportHeader();
        public OutputReportHeader ReportHeader
        {
            get { return _reportHeader; }
            set { _reportHeader = value; }
        }
        public List<OutputAreaSourceDetailItem> AreaSummer
        {
            get { return _areaSummer; }
            set { _areaSummer = value; }
        }
        public List<OutputAreaSourceDetailItem> AreaWinter
        {
            get { return _areaWinter; }
            set { _areaWinter = value; }
        }

        public List<OutputAreaSourceDetailItem> AreaSummerMit
        {
            get { return _areaSummerMit; }
            set { _areaSummerMit = value; }
        }

        public List<OutputAreaSourceDetailItem> AreaWinterMit
        {
            get { return _areaWinterMit; }
            set { _areaWinterMit = value; }
        }

        public List<OutputAreaSourceDetailItem> AreaAnnual
        {
            get { return _areaAnnual; }
            set { _areaAnnual = value; }
        }
        public List<OutputAreaSourceDetailItem> AreaAnnualMit
        {
            get { return _areaAnnualMit; }
            set { _areaAnnualMit = value; }
        }

        public List<OutputAreaSourceMit> AreaSummerMitDesc
        {
            get { return _areaSummerMitDesc; }
            set { _areaSummerMitDesc = value; }
        }
        public List<OutputAreaSourceMit> AreaWinterMitDesc
        {
            get { return _areaWinterMitDesc; }
            set { _areaWinterMitDesc = value; }
        }

        public List<OutputAreaSourceMit> AreaAnnualMitDesc
        {
            get { return _areaAnnualMitDesc; }
            set { _areaAnnualMitDesc = value; }
        }
        /// <summary>
        /// Unlike most list properties, this getter recreates the list when it is null, so callers
        /// get an empty list even after the setter was given null.
        /// </summary>
        public List<OutputTextLineItem> AreaChangesToDefaults
        {
            get
            {
                if (_areaChangesToDefaults == null) _areaChangesToDefaults = new List<OutputTextLineItem>();
                return _areaChangesToDefaults;
            }
            set { _areaChangesToDefaults = value; }
        }
        public List<OutputOpVehDetailItem> OpVehSummer
        {
            get { return _opVehSummer; }
            set { _opVehSummer = value; }
        }
        public List<OutputOpVehDetailItem> OpVehWinter
        {
            get { return _opVehWinter; }
            set { _opVehWinter = value; }
        }
        public List<OutputOpVehDetailItem> OpVehSummerMit
        {
            get { return _opVehSummerMit; }
            set { _opVehSummerMit = value; }
        }

        public List<OutputOpVehDetailItem> OpVehWinterMit
        {
            get { return _opVehWinterMit; }
            set { _opVehWinterMit = value; }
        }

        public List<OutputOpVehDetailItem> OpVehAnnual
        {
            get { return _opVehAnnual; }
            set { _opVehAnnual = value; }
        }
        public List<OutputOpVehDetailItem> OpVehAnnualMit
        {
            get { return _opVehAnnualMit; }
            set { _opVehAnnualMit = value; }
        }

        public List<OutputTextLineItem> OpVehMitRes
        {
            get { return _opVehMitRes; }
            set { _opVehMitRes = value; }
        }

        public List<OutputTextLineItem> OpVehMitNonRes
        {
            get { return _opVehMitNonRes; }
            set { _opVehMitNonRes = value; }
        }

        public List<OutputTextLineItem> OpVehSummerMiscInfo
        {
            get { return _opVehSummerMiscInfo; }
            set { _opVehSummerMiscInfo = value; }
        }

        public List<OutputTextLineItem> OpVehWinterMiscInfo
        {
            get { return _opVehWinterMiscInfo; }
            set { _opVehWinterMiscInfo = value; }
        }

        public List<OutputTextLineItem> OpVehAnnualMiscInfo
        {
            get { return _opVehAnnualMiscInfo; }
            set { _opVehAnnualMiscInfo = value; }
        }

        public List<OutputOpVehLandUseItem> OpVehLandUse
        {
            get { return _opVehLandUse; }
            set { _opVehLandUse = value; }
        }
        public List<OutputOpVehLandUseItem> OpVehLandUseMit
        {
            get { return _opVehLandUseMit; }
            set { _opVehLandUseMit = value; }
        }

        public List<OutputOpVehVehicleItem> OpVehVehicle
        {
            get { return _opVehVehicle; }
            set { _opVehVehicle = value; }
        }
        public List<OutputOpVehTravelItem> OpVehTravel
        {
            get { return _opVehTravel; }
            set { _opVehTravel = value; }
        }
        /// <summary>
        /// Same lazy re-creation as AreaChangesToDefaults: a null field becomes a new empty list on
        /// the next get.
        /// </summary>
        public List<OutputTextLineItem> OpVehChangesToDefaults
        {
            get
            {
                if (_opVehChangesToDefaults == null) _opVehChangesToDefaults = new List<OutputTextLineItem>();
                return _opVehChangesToDefaults;
            }
            set { _opVehChangesToDefaults = value; }
        }

        /// <summary>
        /// Uses the dictionary indexer, so an id that was never set or read throws
        /// KeyNotFoundException instead of returning a default such as 0.
        /// </summary>
        public int GetIndividualSetting(string action)
        {
            return _settings[action];
        }

        /// <summary>
        /// The indexer adds a missing key or overwrites an existing one, e.g. setting "x" to 1 and
        /// then to 4 leaves one entry, "x"→4.
        /// </summary>
        public void SetIndividualSetting(string action, int value)
        {
            _settings[action] = value;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy; entries changed through it are exactly what
        /// WriteXml writes out.
        /// </summary>
        public Dictionary<string, int> Settings
        {
            get { return _settings; }
        }

        public List<OutputConstructionItem> ConstructionDaily
        {
            get { return _constDaily; }
            set { _constDaily = value; }
        }

        public List<OutputConstructionItem> ConstructionDailyMit
        {
            get { return _constDailyMit; }
            set { _constDailyMit = value; }
        }

        public List<OutputConstructionItem> ConstructionAnnual
        {
            get { return _constAnnual; }
            set { _constAnnual = value; }
        }

        public List<OutputConstructionItem> ConstructionAnnualMit
        {
            get { return _constAnnualMit; }
            set { _constAnnualMit = value; }
        }

        public List<OutputConstructionItem> ConstructionSummaryDaily
        {
            get { return _constSummaryDaily; }
            set { _constSummaryDaily = value; }
        }

        public List<OutputConstructionItem> ConstructionSummaryAnnual
        {
            get { return _constSummaryAnnual; }
            set { _constSummaryAnnual = value; }
        }

        public List<OutputConstructionTextItem> ConstructionDesc
        {
            get { return _constDesc; }
            set { _constDesc = value; }
        }

        public List<OutputConstructionTextItem> ConstructionMitDesc
        {
            get { return _constMitDesc; }
            set { _constMitDesc = value; }
        }

        /// <summary>
        /// Starts in the unchanged state; the settings dictionary must exist before ReadXml adds to
        /// it.
        /// </summary>
        public Output()
        {
            this.BizObjectState = BizObjectStateEnum.unchanged;
            _settings = new Dictionary<string, int>();
        }


        #region Xml Serialization stuff
        /// <summary>
        /// Not used for schema generation here, because the XmlSchemaProvider attribute sends the
        /// serializer to GetOutputSchema; any direct call throws.
        /// </summary>
        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            throw new System.NotImplementedException("GetSchema is not implemented inside XmlSerialization");
        }

        /// <summary>
        /// Expects the reader on the Output start element and leaves it past the matching end
        /// element. The SettingCollection is optional; when present, each Setting adds one entry to
        /// the settings dictionary. Any failure inside, such as a missing end tag or a non-integer
        /// value, is rethrown as InvalidDataException.
        /// </summary>
        void IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            try
            {
                reader.ReadStartElement(); // "Output" is the current start element - step past it

                //*****************************
                // read SettingCollection
                if (reader.IsStartElement("SettingCollection", _tns))
                {
                    reader.ReadStartElement(); // step past "SettingCollection"
                    if (reader.IsStartElement("Setting"))
                    {
                        // ReadElementContentAsInt consumes the whole Setting element and moves to
                        // the next node, which is what advances this loop; <Setting
                        // id="x">3</Setting> adds "x"→3.
                        while (reader.IsStartElement("Setting", _tns))
                        {
                            string key = reader.GetAttribute("id");
                            int value = reader.ReadElementContentAsInt("Setting", _tns);
                            // Dictionary.Add throws on a repeated id, and on any id already in the
                            // dictionary before reading, so such data ends in the
                            // InvalidDataException below.
                            _settings.Add(key, value);
                        }
                        // Consumes the SettingCollection end tag so the following ReadEndElement
                        // finds the Output end tag.
                        reader.ReadEndElement(); // step past "SettingCollection" end element
                    }
                }
                // end of settings section
                //*****************************

                reader.ReadEndElement(); // step past "Output" end element
            }
            catch
            {
                // The original exception is dropped; callers only learn that the Output section
                // could not be read.
                throw new System.IO.InvalidDataException("The Output portion of the data file is corrupt.");
            }

        }

        /// <summary>
        /// The serializer writes the enclosing element itself; this writes only the
        /// SettingCollection, one Setting per dictionary entry in enumeration order. The lists and
        /// report header are not written, so after a write and read only the settings come back.
        /// </summary>
        void IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("SettingCollection");
            foreach (KeyValuePair<string, int> item in _settings)
            {
                writer.WriteStartElement("Setting", _tns);
                writer.WriteAttributeString("id", item.Key);
                // The int is written as its decimal string, e.g. 3 becomes "3", which
                // ReadElementContentAsInt parses back to 3 on read.
                writer.WriteValue(item.Value.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }


        #endregion IXmlSerializable Methods
        #region Xml Schema Provider stuff
        /// <summary>
        /// Builds a new schema object on every access, so each call to GetOutputSchema adds a
        /// separate instance to the set.
        /// </summary>
        public static XmlSchema Schema
        {
            get
            {
                string tns = "http://urbemis.com/schemas/urbemis9";
                XmlSchema xs = new XmlSchema();
                xs.TargetNamespace = tns;
                // Qualified form means locally declared elements such as Setting must carry the
                // target namespace in instance documents.
                xs.ElementFormDefault = XmlSchemaForm.Qualified;

                // Create the "OutputRoot" element
                XmlSchemaElement xe = new XmlSchemaElement();
                xe.Name = "OutputRoot";
                // OutputRoot is typed by name, so the OutputType complex type added below must sit
                // in the same target namespace for the reference to resolve.
                xe.SchemaTypeName = new XmlQualifiedName("OutputType", tns);
                xs.Items.Add(xe);

                XmlSchemaComplexType xs_OutputType = new XmlSchemaComplexType();
                xs_OutputType.Name = "OutputType";
                xs.Items.Add(xs_OutputType);

                // create the Types or Groups that are referenced by the elements.
                XmlSchemaSequence xsq = new XmlSchemaSequence();
                xs_OutputType.Particle = xsq;
                XmlSchemaElement xse;
                // SettingCollection
                xse = new XmlSchemaElement();
                xse.Name = "Setting";
                // The sequence declares a single Setting element, typed by the name SingleBitType
                // in the same namespace.
                xse.SchemaTypeName = new XmlQualifiedName("SingleBitType", tns);
                xsq.Items.Add(xse);
                return xs;
            }
        }

        /// <summary>
        /// Named in the class's XmlSchemaProvider attribute; adds the built schema to the
        /// serializer's schema set and returns OutputType from that schema's SchemaTypes, looked up
        /// by qualified name and cast to a complex type.
        /// </summary>
        public static XmlSchemaComplexType GetOutputSchema(System.Xml.Schema.XmlSchemaSet xs)
        {
            XmlSchema schema = Schema;
            xs.Add(schema);
            return (XmlSchemaComplexType)schema.SchemaTypes[new System.Xml.XmlQualifiedName("OutputType",
                      "http://urbemis.com/schemas/urbemis9")];
        }
        #endregion
    }
}
