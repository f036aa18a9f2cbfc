/*
 * Holds one project's land uses and module objects, derives land-use totals from them, loads the
 * factor tables its calculations read, and reads and writes itself as XML. The XmlSerializer
 * writes the root element and calls WriteXml for its children. On reading, ReadXml fills the
 * land-use list and hands each module's section to that module's own ReadXml. Derived totals and
 * factor tables are not part of the XML. After a read, DataFolder must be set before
 * LoadFactorTables, and CalcLandUseTotals must run before the totals mean anything. The vehicle
 * tables depend on the operational target year, so ResetEmfac must run again whenever Operational
 * changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// A land-use development project: its land uses and the inputs and outputs of the area-source,
    /// vehicle and construction modules. Saved as XML (root ProjectRoot); the factor tables come
    /// from the data folder and are not saved.
    /// </summary>
    [Serializable()]
    [XmlRoot("ProjectRoot", Namespace = "http://urbemis.com/schemas/urbemis9", IsNullable = false)]
    public class Project : BizBase, IXmlSerializable
    {
        /// <summary>
        /// Must match the XmlRoot namespace: ReadXml looks up ProjectName, LPSwitch and each
        /// section in it, and WriteXml puts ProjectName and LPSwitch in it.
        /// </summary>
        private string _tns = "http://urbemis.com/schemas/urbemis9";

        #region Collections and Objects
        private string _projectName = string.Empty;
        private string _projectFileName = string.Empty;
        private string _dataFolder = string.Empty;
        private int _lpSwitch = 0;
        private List<LandUse> _landUses = new List<LandUse>();
        private Operational _operational = new Operational();
        private AreaSource _areaSource = new AreaSource();
        private Construction _construction = new Construction();
        private Output _output = new Output();

        /// <summary>
        /// Derived land-use totals that are not saved. CalcLandUseTotals overwrites them all, so
        /// they are zero on a freshly read project and stale after any land-use change until it
        /// runs again.
        /// </summary>
        private double _singleFamilyUnits = 0;
        private double _multiFamilyUnits = 0;
        private double _resUnits = 0;
        private double _singleFamilyAcreage = 0;
        private double _multiFamilyAcreage = 0;
        private double _nonResSquareFootage = 0;
        private double _nonResAcreage = 0;

        /// <summary>
        /// Factor tables stay null until LoadFactorTables runs. The three vehicle tables also stay
        /// null when the target year has no table file.
        /// </summary>
        private Emfac _emfacSummer;
        private Emfac _emfacWinter;
        private Emfac _emfacAnnual;
        /// <summary>
        /// True only while _emfacSummer holds a table: ResetSummerEmfac sets it and ResetEmfac
        /// clears it.
        /// </summary>
        private bool _emfacSummerReady = false;
        private EquipmentEMS _equipmentEMS;
        private NamedEquipmentEMS _namedEquipmentEMS;
        #endregion

        #region Properties
        public string ProjectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }
        /// <summary>
        /// The file the project was opened from or saved to; not saved in the file itself.
        /// </summary>
        public string ProjectFileName
        {
            get { return _projectFileName; }
            set { _projectFileName = value; }
        }
        /// <summary>
        /// The data folder that holds the default file and the factor tables.
        /// </summary>
        public string DataFolder
        {
            get { return _dataFolder; }
            set { _dataFolder = value; }
        }
        public int LPSwitch
        {
            get { return _lpSwitch; }
            set { _lpSwitch = value; }
        }
        /// <summary>
        /// Replacing or editing the list does not update the totals; call CalcLandUseTotals
        /// afterwards.
        /// </summary>
        public List<LandUse> LandUses
        {
            get { return _landUses; }
            set { _landUses = value; }
        }
        /// <summary>
        /// Replacing the module leaves the vehicle tables loaded for the old target year until
        /// ResetEmfac runs.
        /// </summary>
        public Operational Operational
        {
            get { return _operational; }
            set { _operational = value; }
        }
        public AreaSource AreaSource
        {
            get { return _areaSource; }
            set { _areaSource = value; }
        }
        public Construction Construction
        {
            get { return _construction; }
            set { _construction = value; }
        }
        public Output Output
        {
            get { return _output; }
            set { _output = value; }
        }
        public double SingleFamilyUnits
        {
            get { return _singleFamilyUnits; }
        }
        public double MultiFamilyUnits
        {
            get { return _multiFamilyUnits; }
        }
        public double ResUnits
        {
            get { return _resUnits; }
        }
        public double SingleFamilyAcreage
        {
            get { return _singleFamilyAcreage; }
        }
        public double MultiFamilyAcreage
        {
            get { return _multiFamilyAcreage; }
        }
        public double NonResSquareFootage
        {
            get { return _nonResSquareFootage; }
        }
        public double NonResAcreage
        {
            get { return _nonResAcreage; }
        }
        public Emfac EmfacSummer
        {
            get { return _emfacSummer; }
        }
        public Emfac EmfacWinter
        {
            get { return _emfacWinter; }
        }
        public Emfac EmfacAnnual
        {
            get { return _emfacAnnual; }
        }
        public bool EmfacSummerReady
        {
            get { return _emfacSummerReady; }
        }
        public EquipmentEMS EquipmentEMS
        {
            get { return _equipmentEMS; }
        }
        public NamedEquipmentEMS NamedEquipmentEMS
        {
            get { return _namedEquipmentEMS; }
        }
        /// <summary>
        /// Whether the data folder holds the factor table of named equipment.
        /// </summary>
        public bool HasNamedEMS
        {
            get { return _namedEquipmentEMS != null; }
        }
        #endregion

        public Project()
        {
            // XmlSerializer also creates projects through this constructor, so a project read from
            // a file starts in the unchanged state.
            this.BizObjectState = BizObjectStateEnum.unchanged;
        }

        /// <summary>
        /// Sums the land uses: key 1 single-family, keys 2 to 8 multi-family, keys above 8
        /// nonresidential (square feet from LandUse.CalcSqFt; its -999 adds nothing). With
        /// resetConstruction the totals are handed on to the construction module.
        /// </summary>
        public void CalcLandUseTotals(bool resetConstruction)
        {
            // Every total is zeroed first, so a repeated call gives the same result instead of
            // adding to the old one. _resUnits needs no reset because it is assigned from the two
            // unit totals at the end.
            _singleFamilyUnits = 0;
            _multiFamilyUnits = 0;
            _singleFamilyAcreage = 0;
            _multiFamilyAcreage = 0;
            _nonResSquareFootage = 0;
            _nonResAcreage = 0;
            foreach (LandUse lu in _landUses)
            {
                // Any key that is not 1 and is at most 8 counts as multi-family. Example: key 1
                // with 120 units, key 3 with 40 units and key 12 give SingleFamilyUnits 120,
                // MultiFamilyUnits 40 and ResUnits 160. The key-12 amount goes through CalcSqFt
                // instead.
                if (lu.LandUseKey == 1)
                {
                    _singleFamilyUnits += lu.UnitAmt;
                    _singleFamilyAcreage += lu.Acreage;
                }
                else if (lu.LandUseKey <= 8)
                {
                    _multiFamilyUnits += lu.UnitAmt;
                    _multiFamilyAcreage += lu.Acreage;
                }
                else
                {
                    // Only positive square footage is added, but the acreage is added either way.
                    // A land use whose square footage comes back non-positive still counts toward
                    // NonResAcreage.
                    float squareFeet = LandUse.CalcSqFt(lu.UnitTypeID, lu.UnitAmt, lu.LandUseKey);
                    if (squareFeet > 0)
                        _nonResSquareFootage += squareFeet;
                    _nonResAcreage += lu.Acreage;
                }
            }
            _resUnits = _singleFamilyUnits + _multiFamilyUnits;
            // Construction takes its land-use data from this project, so SetLanduseData has to
            // come after the totals are computed; ResetAllEquip(true) then resets its equipment.
            // Passing false leaves existing construction equipment untouched.
            if (resetConstruction)
            {
                _construction.SetLanduseData(this);
                _construction.ResetAllEquip(true);
            }
        }

        #region Factor tables
        /// <summary>
        /// Loads the equipment tables of the data folder and the vehicle tables of the target year.
        /// </summary>
        public void LoadFactorTables()
        {
            // DataFolder must already be set. EquipmentEMS.csv is loaded unconditionally. The
            // named table is optional: a missing file only leaves _namedEquipmentEMS null, and
            // HasNamedEMS false.
            _equipmentEMS = new EquipmentEMS(Path.Combine(_dataFolder, "EquipmentEMS.csv"));
            string namedFile = Path.Combine(_dataFolder, "NamedEquipmentEMS.csv");
            _namedEquipmentEMS = File.Exists(namedFile) ? new NamedEquipmentEMS(namedFile) : null;
            ResetEmfac();
        }

        private string EmfacFileName(int year)
        {
            // Example: year Y gives EmfacY.csv in the data folder. The same file is opened for the
            // summer, winter and annual seasons.
            return Path.Combine(_dataFolder, "Emfac" + year.ToString() + ".csv");
        }

        /// <summary>
        /// Loads the summer, winter and annual vehicle tables of the target year; a year with no
        /// table leaves them empty and EmfacSummerReady false.
        /// </summary>
        public void ResetEmfac()
        {
            // All three tables and the flag are cleared first. A target year that does not parse,
            // or has no file, therefore leaves nothing from the previous year behind.
            _emfacSummer = null;
            _emfacWinter = null;
            _emfacAnnual = null;
            _emfacSummerReady = false;
            int year;
            if (int.TryParse(_operational.OperationalYear.TargetYear, out year) && File.Exists(EmfacFileName(year)))
            {
                // Goes through ResetSummerEmfac so the summer flag is set the same way as for a
                // single-year summer reload.
                ResetSummerEmfac(year);
                _emfacWinter = new Emfac(EmfacFileName(year), "Winter");
                _emfacAnnual = new Emfac(EmfacFileName(year), "Annual");
            }
        }

        /// <summary>
        /// Loads the summer table of the given year, as the construction calculation needs for
        /// each calendar year.
        /// </summary>
        public void ResetSummerEmfac(int year)
        {
            // Replaces only the summer table; winter and annual stay on the target year. After a
            // call for another year, the seasons differ in year until ResetEmfac runs.
            _emfacSummerReady = File.Exists(EmfacFileName(year));
            _emfacSummer = _emfacSummerReady ? new Emfac(EmfacFileName(year), "Summer") : null;
        }
        #endregion

        #region IXmlSerializable Members
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Sections come in WriteXml's order: name, LPSwitch, land uses, operational, area source,
        /// construction, output. A corrupt section throws InvalidDataException naming it.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // ReadStartElement steps past <ProjectRoot>. ProjectName and then LPSwitch must follow
            // in that order, or the reader throws before any section is read.
            reader.ReadStartElement();	// read beyond root element
            _projectName = reader.ReadElementContentAsString("ProjectName", _tns);
            _lpSwitch = reader.ReadElementContentAsInt("LPSwitch", _tns);
            #region Land Use Collection
            try
            {
                // The collection element is optional. Each LandUse's ReadXml must consume its
                // whole element, because the loop tests for the next LandUse start straight after
                // it. Items are appended to the list, which starts empty on a new project.
                if (reader.IsStartElement("LandUseCollection", _tns))
                {
                    reader.ReadStartElement();
                    if (reader.IsStartElement("LandUse", _tns))
                    {
                        while (reader.IsStartElement("LandUse", _tns))
                        {
                            LandUse tempLandUse = new LandUse();
                            ((IXmlSerializable)tempLandUse).ReadXml(reader);
                            _landUses.Add(tempLandUse);
                        }
                        reader.ReadEndElement();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in this section, including one inside a LandUse's ReadXml, becomes
                // an InvalidDataException. The service agent keeps that exception's message as its
                // LastError.
                throw new InvalidDataException("The Land Use portion of the data file is corrupt." + Environment.NewLine +
                    "The error is: " + ex.Message);
            }
            #endregion
            #region Operational
            if (reader.IsStartElement("Operational", _tns))
            {
                try
                {
                    ((IXmlSerializable)_operational).ReadXml(reader);
                }
                catch (Exception ex)
                {
                    throw new InvalidDataException("The Operational portion of the data file is corrupt." + Environment.NewLine +
                        "The error is: " + ex.Message);
                }
            }
            #endregion
            // Area source, construction and output errors are not rewrapped, so they reach the
            // caller with their own messages. A missing section keeps the module the constructor
            // created.
            if (reader.IsStartElement("AreaSource", _tns))
            {
                ((IXmlSerializable)_areaSource).ReadXml(reader);
            }
            if (reader.IsStartElement("Construction", _tns))
            {
                ((IXmlSerializable)_construction).ReadXml(reader);
            }
            if (reader.IsStartElement("Output", _tns))
            {
                ((IXmlSerializable)_output).ReadXml(reader);
            }
            // Consumes </ProjectRoot>, so the serializer gets the reader back positioned past the
            // project.
            reader.ReadEndElement();	// at </ProjectRoot>
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // The serializer has already written <ProjectRoot>. Only the children are written
            // here, in the order ReadXml expects them.
            writer.WriteStartElement("ProjectName", _tns);
            writer.WriteValue(_projectName);
            writer.WriteEndElement();
            writer.WriteStartElement("LPSwitch", _tns);
            writer.WriteValue(_lpSwitch);
            writer.WriteEndElement();
            // Each section's wrapper element is written here, and the module writes only its
            // content. On reading, the module's ReadXml gets the reader at that wrapper's start
            // element.
            writer.WriteStartElement("LandUseCollection");
            foreach (LandUse item in _landUses)
            {
                writer.WriteStartElement("LandUse");
                ((IXmlSerializable)item).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("Operational");
            ((IXmlSerializable)_operational).WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("AreaSource");
            ((IXmlSerializable)_areaSource).WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("Construction");
            ((IXmlSerializable)_construction).WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("Output");
            ((IXmlSerializable)_output).WriteXml(writer);
            writer.WriteEndElement();
        }
        #endregion
    }
}
