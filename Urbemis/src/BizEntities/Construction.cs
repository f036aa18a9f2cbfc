using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Urbemis.Constants;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// Two serializers handle this type. [Serializable] lets BinaryFormatter copy it, as DeepClone
    /// does, and the IXmlSerializable members below read and write it as XML. The XmlSchemaProvider
    /// attribute sends the XML serializer to GetConstructionSchema for the schema. Most private
    /// fields after the input collections are working state for CalcEmissions, and they are
    /// replaced per year, per pass or per slice.
    /// </summary>
    [Serializable()]
    [XmlRoot(ElementName = "ConstructionRoot", Namespace = "http://urbemis.com/schemas/urbemis9", IsNullable = false)]
    [XmlSchemaProvider("GetConstructionSchema")]
    public class Construction:BizBase, IXmlSerializable
    {
        /// <summary>
        /// _tns is the namespace given to the namespace-aware IsStartElement,
        /// ReadElementContentAsInt and WriteStartElement calls. Only some element names are read or
        /// written with it, so the reader checks must match the way WriteXml emits each element.
        /// </summary>
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        /// <summary>
        /// _error holds the message of the last failure. ProcessTempPhases resets it to empty at
        /// its start. CalcEmissions, SetUpEmfac and ProcessTimeSlice only overwrite it on a failure
        /// path, so after their success it can still hold an older message.
        /// </summary>
        private string _error = string.Empty;
        /// <summary>
        /// _currentKey is expected in "type:subKey" form. SetSubKey keeps the part after the first
        /// colon in _currentSubKey, and the Get…Phase properties compare that part with each
        /// phase's PhaseKey.
        /// </summary>
        private string _currentKey;
        private string _currentSubKey;
        /// <summary>
        /// _constPhaseSetting is the committed list, one ConstructionPhaseSetting per phase. A
        /// setting is tied to its phase object only by equal PhaseType and PhaseKey, so both must
        /// be changed together whenever a key or type changes, as ResetPhaseKey, RemovePhase and
        /// AddPhase do.
        /// </summary>
        private List<ConstructionPhaseSetting> _constPhaseSetting = new List<ConstructionPhaseSetting>();
        /// <summary>
        /// _constPhaseSettingTemp is the editing copy filled by SetPhasesIntoPhaseTemp. Each entry
        /// carries PhaseHoldTypeKey, the type key it had when copied, which ProcessTempPhases uses
        /// to pair it with its committed original.
        /// </summary>
        private List<ConstructionPhaseSetting> _constPhaseSettingTemp = new List<ConstructionPhaseSetting>();
        /// <summary>
        /// The calendar supplies the list of years and, for each year, the phases active on each
        /// day. CalcEmissions builds its time slices from these.
        /// </summary>
        private ConstructionCalendar _constCalendar = new ConstructionCalendar();
        /// <summary>
        /// SetLanduseData fills _landuseAcreage with three rows the first time it runs
        /// (single-family, multi-family, nonresidential). Later code addresses the rows by index 0,
        /// 1 and 2, so their order must not change.
        /// </summary>
        private List<ConstructionLandUseAcreage> _landuseAcreage = new List<ConstructionLandUseAcreage>();
        /// <summary>
        /// There is one list per phase type. A phase object is found from its setting by PhaseKey
        /// inside the list for the setting's PhaseType, so a PhaseKey should appear at most once
        /// per list, because List.Find returns the first match.
        /// </summary>
        private List<ConstructionPhaseAsphalt> _asphaltPhases = new List<ConstructionPhaseAsphalt>();
        private List<ConstructionPhaseCoating> _coatingPhases = new List<ConstructionPhaseCoating>();
        private List<ConstructionPhaseConstruction> _constructionPhases = new List<ConstructionPhaseConstruction>();
        private List<ConstructionPhaseDemo> _demoPhases = new List<ConstructionPhaseDemo>();
        private List<ConstructionPhaseFineGrading> _fineGradingPhases = new List<ConstructionPhaseFineGrading>();
        private List<ConstructionPhaseMassGrading> _massGradingPhases = new List<ConstructionPhaseMassGrading>();
        private List<ConstructionPhaseTrenching> _trenchingPhases = new List<ConstructionPhaseTrenching>();
        /// <summary>
        /// ReadXml fills _namedEquipLists from NamedEquipListCollection. The entry named
        /// "DefaultEquipment" is the fallback list that AddPhase and ProcessTempPhases read from a
        /// default Construction, and InitPhases returns false without it.
        /// </summary>
        private Dictionary<string, List<ConstructionEquipment>> _namedEquipLists = new Dictionary<string, List<ConstructionEquipment>>();
        /// <summary>
        /// _defaultEquipMit collects every EquipmentMitigation element read by ReadXml. Each one is
        /// also appended to the DefaultEquipmentMit list of every phase read earlier in that same
        /// call.
        /// </summary>
        private List<ConstructionMitigation> _defaultEquipMit = new List<ConstructionMitigation>();
        private List<ConstructionMitMeasureDropDown> _mitDropDown = new List<ConstructionMitMeasureDropDown>();
        /// <summary>
        /// _namedEquipDict maps a named-list name, as stored in
        /// ConstructionPhaseSetting.NamedEquipment, to its equipment. It is supplied from outside
        /// through NamedEquipDict and is not read or written by the XML code here.
        /// </summary>
        private Dictionary<string, List<ConstructionEquipment>> _namedEquipDict = new Dictionary<string, List<ConstructionEquipment>>();
        /// <summary>
        /// _namedEquipMitDict pairs with _namedEquipDict under the same name and holds the
        /// mitigations that replace a phase's "OF" group when its named equipment is reloaded.
        /// </summary>
        private Dictionary<string, List<ConstructionMitigation>> _namedEquipMitDict = new Dictionary<string, List<ConstructionMitigation>>();
        /// <summary>
        /// _settings maps "PhaseType:PhaseKey" and "ConstructionMit…:PhaseKey" to integer flags.
        /// CalcEmissions treats 1 as on and anything else as off. AddPhase registers a new phase as
        /// 1 and its mitigation as 0. The constructor creates the dictionary.
        /// </summary>
        private Dictionary<string, int> _settings;
        /// <summary>
        /// SetUpEmfac clears and refills _emissionDict each year, with one entry per row key and
        /// one per row key plus "2". Every phase's CalcEmission reads it, so it must be filled
        /// before those calls.
        /// </summary>
        private Dictionary<string, ConstructionEmission> _emissionDict = new Dictionary<string, ConstructionEmission>();
        /// <summary>
        /// _emission and _emission2 are 5×11 matrices. Row x matches keys[x] in SetUpEmfac, and
        /// each column is one pollutant slot; columns 5, 9 and 10 are derived from other columns.
        /// _emission is filled from the T1 table and _emission2 from the T2 table.
        /// </summary>
        private double[,] _emission = new double[5, 11];
        private double[,] _emission2 = new double[5, 11];
        /// <summary>
        /// Only SetLanduseData sets _totalAcreage and _totalDisturbed. The demolition, building and
        /// trenching equipment rules read _totalDisturbed directly. The grading and asphalt rules
        /// take each phase's own acreage instead.
        /// </summary>
        private double _totalAcreage = 0;
        private double _totalDisturbed = 0;
        /// <summary>
        /// _sumOfPhase holds one phase's daily totals within a slice. _sumOfTimeSlice holds all
        /// phases in a slice, and _sumOfYear holds all slices in a year. Each is replaced by a new
        /// ConstructionEmission at the start of its own scope.
        /// </summary>
        private ConstructionEmission _sumOfPhase = new ConstructionEmission();
        private ConstructionEmission _sumOfTimeSlice = new ConstructionEmission();
        private ConstructionEmission _sumOfYear = new ConstructionEmission();
        /// <summary>
        /// _maxOfTimeSlicesInAYear keeps, for each pollutant, the largest slice total of the
        /// current year and pass. PutYearListIntoDailyOut uses it to star the peak rows.
        /// </summary>
        private ConstructionEmission _maxOfTimeSlicesInAYear = new ConstructionEmission();
        /// <summary>
        /// _maxInProject is created once with the object. PutYearListIntoDailyOut raises it
        /// pollutant by pollutant, and nothing here lowers it, so its values cover every year and
        /// both passes of every CalcEmissions run on this object.
        /// </summary>
        private ConstructionEmission _maxInProject = new ConstructionEmission();
        /// <summary>
        /// _middleDict holds each enabled phase's unmitigated result for the current year, keyed by
        /// PhaseTypeKey and then by item description. _middleMitDict holds the mitigated
        /// counterpart. CalcEmissions replaces both at the start of each year.
        /// </summary>
        private Dictionary<string, Dictionary<string, ConstructionEmission>> _middleDict = new Dictionary<string, Dictionary<string, ConstructionEmission>>();
        private Dictionary<string, Dictionary<string, ConstructionEmission>> _middleMitDict = new Dictionary<string, Dictionary<string, ConstructionEmission>>();
        /// <summary>
        /// _phaseList, _timeSliceList and _yearList collect output rows at phase, slice and year
        /// level. Rows move from one list to the next as the totals of the enclosing level are
        /// stamped onto them.
        /// </summary>
        private List<OutputConstructionItem> _phaseList = new List<OutputConstructionItem>();
        private List<OutputConstructionItem> _timeSliceList = new List<OutputConstructionItem>();
        private List<OutputConstructionItem> _yearList = new List<OutputConstructionItem>();
        /// <summary>
        /// _yearDict gathers annual tons by phase type key and then by item description, across all
        /// slices of one year and one pass. PutSumOfYearIntoAnnualOut turns it into the annual
        /// rows.
        /// </summary>
        private Dictionary<string, Dictionary<string, ConstructionEmissionItem>> _yearDict = new Dictionary<string, Dictionary<string, ConstructionEmissionItem>>();
        /// <summary>
        /// _prevList holds the "type:key" entries of the phases active in the slice being gathered.
        /// CalcKeyFromList produces these entries, and they are also the keys of _middleDict.
        /// </summary>
        private List<string> _prevList = new List<string>();
        /// <summary>
        /// _numberDaysInTimeSlice counts the calendar days in the current slice.
        /// PutPhaseSumIntoListMoveToTimeSlice multiplies daily pounds by it to get annual tons.
        /// </summary>
        private int _numberDaysInTimeSlice = 0;
        /// <summary>
        /// _demoAvgDust keeps, for each phase type key, the first item whose description contains
        /// "Demo Dust Avg Daily". Its PM values stand in for the daily dust values when a "Fugitive
        /// Dust" row is turned into annual tons.
        /// </summary>
        private Dictionary<string, OutputConstructionItem> _demoAvgDust = new Dictionary<string,OutputConstructionItem>();

        #region Properties
        /// <summary>
        /// LastError is empty after a ProcessTempPhases that succeeds. Other methods write it only
        /// on failure, so read it right after a false return.
        /// </summary>
        public string LastError
        {
            get { return _error; }
        }
        public string CurrentKey
        {
            get {  return _currentKey;  }
            // Setting CurrentKey also sets the sub key that the Get…Phase properties use, so
            // assign CurrentKey before reading any of them. A value without a colon makes
            // SetSubKey throw IndexOutOfRangeException.
            set
            {
                _currentKey = value;
                SetSubKey();
            }
        }
        public List<ConstructionPhaseSetting> ConstructionPhaseSetting
        {
            get { return _constPhaseSetting; }
            set { _constPhaseSetting = value; }
        }
        public List<ConstructionPhaseSetting> ConstructionPhaseSettingTemp
        {
            get { return _constPhaseSettingTemp; }
            set { _constPhaseSettingTemp = value; }
        }
        public ConstructionCalendar ConstructionCalendar
        {
            get { return _constCalendar; }
            set { _constCalendar = value; }
        }
        public List<ConstructionLandUseAcreage> LanduseAcreage
        {
            get { return _landuseAcreage; }
            set { _landuseAcreage = value; }
        }
        public List<ConstructionPhaseAsphalt> AsphaltPhases
        {
            get { return _asphaltPhases; }
            set { _asphaltPhases = value; }
        }
        /// <summary>
        /// Returns the asphalt phase whose PhaseKey equals the sub key taken from CurrentKey, or
        /// null when none matches. When several share the key, List.Find returns the first.
        /// </summary>
        public ConstructionPhaseAsphalt GetAsphaltPhase
        {
            get
            {
                return _asphaltPhases.Find(delegate(ConstructionPhaseAsphalt p)
                    { return p.PhaseKey == _currentSubKey; });
            }
        }
        public List<ConstructionPhaseCoating> CoatingPhases
        {
            get { return _coatingPhases; }
            set { _coatingPhases = value; }
        }
        /// <summary>
        /// Same lookup over the coating list. Coating phases have no equipment, so InitPhases never
        /// reaches this getter.
        /// </summary>
        public ConstructionPhaseCoating GetCoatingPhase
        {
            get
            {
                return _coatingPhases.Find(delegate(ConstructionPhaseCoating p)
                    { return p.PhaseKey == _currentSubKey; });
            }
        }
        public List<ConstructionPhaseConstruction> ConstructionPhases
        {
            get { return _constructionPhases; }
            set { _constructionPhases = value; }
        }
        /// <summary>
        /// Building-phase lookup by sub key. InitPhases sets the sub key directly before calling
        /// this and the other getters.
        /// </summary>
        public ConstructionPhaseConstruction GetConstructionPhase
        {
            get
            {
                return _constructionPhases.Find(delegate(ConstructionPhaseConstruction p)
                    { return p.PhaseKey == _currentSubKey; });
            }
        }
        public List<ConstructionPhaseDemo> DemoPhases
        {
            get { return _demoPhases; }
            set { _demoPhases = value; }
        }
        /// <summary>
        /// Demolition lookup. It returns null for a key that belongs to another phase type, because
        /// each getter searches only its own list.
        /// </summary>
        public ConstructionPhaseDemo GetDemoPhase
        {
            get
            {
                return _demoPhases.Find(delegate(ConstructionPhaseDemo p)
                    { return p.PhaseKey == _currentSubKey; });
            }
        }
        public List<ConstructionPhaseFineGrading> FineGradingPhases
        {
            get { return _fineGradingPhases; }
            set { _fineGradingPhases = value; }
        }
        /// <summary>
        /// Fine-grading lookup by sub key, or null when none matches.
        /// </summary>
        public ConstructionPhaseFineGrading GetFineGradingPhase
        {
            get
            {
                return _fineGradingPhases.Find(delegate(ConstructionPhaseFineGrading p)
                     { return p.PhaseKey == _currentSubKey; });
            }
        }
        public List<ConstructionPhaseMassGrading> MassGradingPhases
        {
            get { return _massGradingPhases; }
            set { _massGradingPhases = value; }
        }
        /// <summary>
        /// Mass-grading lookup by sub key, or null when none matches.
        /// </summary>
        public ConstructionPhaseMassGrading GetMassGradingPhase
        {
            get
            {
                return _massGradingPhases.Find(delegate(ConstructionPhaseMassGrading p)
                     { return p.PhaseKey == _currentSubKey; });
            }
        }
        public List<ConstructionPhaseTrenching> TrenchingPhases
        {
            get { return _trenchingPhases; }
            set { _trenchingPhases = value; }
        }
        /// <summary>
        /// Trenching lookup by sub key, or null when none matches.
        /// </summary>
        public ConstructionPhaseTrenching GetTrenchingPhase
        {
            get
            {
                return _trenchingPhases.Find(delegate(ConstructionPhaseTrenching p)
                     { return p.PhaseKey == _currentSubKey; });
            }
        }
        public List<ConstructionMitigation> DefaultEquipmentMit
        {
            get { return _defaultEquipMit; }
            set { _defaultEquipMit = value; }
        }
        public List<ConstructionMitMeasureDropDown> MitDropDown
        {
            get { return _mitDropDown; }
            set { _mitDropDown = value; }
        }
        /// <summary>
        /// Stays 0 until SetLanduseData has run. Afterwards it is the sum of the project's
        /// single-family, multi-family and nonresidential acreage.
        /// </summary>
        public double TotalAcreage
        {
            get { return _totalAcreage; }
        }
        /// <summary>
        /// A quarter of TotalAcreage, passed through DataValidation.myRound by SetLanduseData. For
        /// example, 20 total acres give 5.
        /// </summary>
        public double TotalAcreageDisturbed
        {
            get { return _totalDisturbed; }
        }
        public Dictionary<string, List<ConstructionEquipment>> NamedEquipDict
        {
            get { return _namedEquipDict; }
            set { _namedEquipDict = value; }
        }
        public Dictionary<string, List<ConstructionMitigation>> NamedEquipMitDict
        {
            get { return _namedEquipMitDict; }
            set { _namedEquipMitDict = value; }
        }
        /// <summary>
        /// Reads the flag stored under "action:key". The dictionary indexer throws
        /// KeyNotFoundException when the entry is missing, so call IsPhaseInSetting first when the
        /// phase may not be registered.
        /// </summary>
        public int GetIndividualSetting(string action, string key)
        {
            return _settings[action + ":" + key];
        }
        /// <summary>
        /// Builds the same "action:key" string and only tests for it, so it never throws for an
        /// unknown phase.
        /// </summary>
        public bool IsPhaseInSetting(string action, string key)
        {
            return _settings.ContainsKey(action + ":" + key);
        }
        /// <summary>
        /// Adds or overwrites the flag under "action:key". CalcEmissions counts only the value 1 as
        /// on, for both phase flags and mitigation flags.
        /// </summary>
        public void SetIndividualSetting(string action, int value, string key)
        {
            _settings[action + ":" + key] = value;
        }
        /// <summary>
        /// Exposes the live dictionary, so a caller's changes act on this object directly.
        /// </summary>
        public Dictionary<string, int> Settings
        {
            get { return _settings; }
        }
        /// <summary>
        /// Returns a new empty list for an unknown name. That list is not stored, so items added to
        /// it are lost unless the caller passes it back through SetIndividualEquipmentList.
        /// </summary>
        public List<ConstructionEquipment> GetIndividualEquipmentList(string name)
        {
            if (_namedEquipLists.ContainsKey(name))
                return _namedEquipLists[name];
            else
                return new List<ConstructionEquipment>();
        }
        /// <summary>
        /// Replaces any list already stored under the name instead of throwing, as Dictionary.Add
        /// would on a duplicate key.
        /// </summary>
        public void SetIndividualEquipmentList(string name, List<ConstructionEquipment> value)
        {
            if (_namedEquipLists.ContainsKey(name))
                _namedEquipLists[name] = value;
            else
                _namedEquipLists.Add(name, value);
        }
        /// <summary>
        /// Read access to the lists loaded by ReadXml, including "DefaultEquipment". Callers get
        /// the live dictionary.
        /// </summary>
        public Dictionary<string, List<ConstructionEquipment>> NamedEquipmentLists
        {
            get
            {
                return _namedEquipLists;
            }
        }
        #endregion
        /// <summary>
        /// A new object starts marked unchanged, with an empty settings dictionary. Every other
        /// collection comes from its field initializer.
        /// </summary>
        public Construction()
        {
            BizObjectState = BizBase.BizObjectStateEnum.unchanged;
            _settings = new Dictionary<string, int>();
        }
        /// <summary>
        /// Copies an object graph by writing it to a memory stream with BinaryFormatter and reading
        /// it back. The result shares no object with the source, which AddPhase relies on to keep
        /// template phases from the default Construction untouched. A type in the graph that is not
        /// serializable makes Serialize throw.
        /// </summary>
        public static object DeepClone(object obj)
        {
            object objResult = null;
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, obj);
                // Rewinds the stream so Deserialize starts at the first byte written instead of at
                // the end, where it would find nothing to read.
                ms.Position = 0;
                objResult = bf.Deserialize(ms);
            }
            return objResult;
        }
        private void SetSubKey()
        {
            // Splits on ':' and keeps element 1. "ConstructionTrenching:K7" gives "K7", and
            // anything after a second colon is dropped.
            string[] s = _currentKey.Split(":".ToCharArray());
            _currentSubKey = s[1];
        }
        #region Init
        /// <summary>
        /// Replaces the equipment of every phase whose setting has a _settings flag with copies of
        /// this object's "DefaultEquipment" list. It then drops the settings that have no flag. It
        /// returns false and changes nothing when that list is missing.
        /// </summary>
        public bool InitPhases()
        {
            List<ConstructionEquipment> defaultEquip;
            // TryGetValue leaves defaultEquip null when the key is absent, which is what the check
            // below relies on.
            _namedEquipLists.TryGetValue("DefaultEquipment", out defaultEquip);
            if (defaultEquip == null)
                return false;
            // Stale settings are only collected here, because the list is being enumerated.
            List<ConstructionPhaseSetting> deleteList = new List<ConstructionPhaseSetting>();
            foreach (ConstructionPhaseSetting setting in _constPhaseSetting)
            {
                // PhaseTypeKey is the same "type:key" string that _settings uses, so a setting
                // without a flag entry is treated as stale.
                if (_settings.ContainsKey(setting.PhaseTypeKey))
                {
                    // Sets the sub key directly and bypasses CurrentKey, so the Get…Phase getters
                    // below find this setting's phase. _currentKey itself is left as it was.
                    _currentSubKey = setting.PhaseKey;
                    // Coating settings match none of these branches. They are kept, since they
                    // have a flag, but nothing is reset for them.
                    if (setting.PhaseType == NavAction.ConstructionAsphalt.ToString())
                    {
                        ConstructionPhaseAsphalt ap = GetAsphaltPhase;
                        if (ap != null)
                        {
                            // Clearing first makes the phase end with exactly the default list.
                            // HookEquipAndMit then runs over the new items.
                            ap.AsphaltEquip.Clear();
                            foreach (ConstructionEquipment equip in defaultEquip)
                            {
                                // Each default item is added as the result of its ShallowCopy, not
                                // as the list's own object.
                                ap.AsphaltEquip.Add(equip.ShallowCopy());
                            }
                            ap.HookEquipAndMit();
                        }
                    }
                    else if(setting.PhaseType == NavAction.ConstructionBldgConstruction.ToString())
                    {
                        // Same reset for a building phase's BldgEquip.
                        ConstructionPhaseConstruction cp = GetConstructionPhase;
                        if (cp != null)
                        {
                            cp.BldgEquip.Clear();
                            foreach (ConstructionEquipment equip in defaultEquip)
                            {
                                cp.BldgEquip.Add(equip.ShallowCopy());
                            }
                            cp.HookEquipAndMit();
                        }
                    }
                    else if (setting.PhaseType == NavAction.ConstructionDemolition.ToString())
                    {
                        // Same reset for a demolition phase's DemoExhaust.
                        ConstructionPhaseDemo dp = GetDemoPhase;
                        if (dp != null)
                        {
                            dp.DemoExhaust.Clear();
                            foreach (ConstructionEquipment equip in defaultEquip)
                            {
                                dp.DemoExhaust.Add(equip.ShallowCopy());
                            }
                            dp.HookEquipAndMit();
                        }
                    }
                    else if (setting.PhaseType == NavAction.ConstructionFineSiteGrading.ToString())
                    {
                        // Same reset for a fine-grading phase's SiteEquip.
                        ConstructionPhaseFineGrading fg = GetFineGradingPhase;
                        if (fg != null)
                        {
                            fg.SiteEquip.Clear();
                            foreach (ConstructionEquipment equip in defaultEquip)
                            {
                                fg.SiteEquip.Add(equip.ShallowCopy());
                            }
                            fg.HookEquipAndMit();
                        }
                    }
                    else if (setting.PhaseType == NavAction.ConstructionMassSiteGrading.ToString())
                    {
                        // Same reset for a mass-grading phase's SiteEquip.
                        ConstructionPhaseMassGrading mg = GetMassGradingPhase;
                        if (mg != null)
                        {
                            mg.SiteEquip.Clear();
                            foreach (ConstructionEquipment equip in defaultEquip)
                            {
                                mg.SiteEquip.Add(equip.ShallowCopy());
                            }
                            mg.HookEquipAndMit();
                        }
                    }
                    else if (setting.PhaseType == NavAction.ConstructionTrenching.ToString())
                    {
                        // Same reset for a trenching phase's TrenchingEquip.
                        ConstructionPhaseTrenching tp = GetTrenchingPhase;
                        if (tp != null)
                        {
                            tp.TrenchingEquip.Clear();
                            foreach (ConstructionEquipment equip in defaultEquip)
                            {
                                tp.TrenchingEquip.Add(equip.ShallowCopy());
                            }
                            tp.HookEquipAndMit();
                        }
                    }
                }
                else
                    deleteList.Add(setting);
            }
            // Removal waits until after the loop because removing from _constPhaseSetting while
            // foreach enumerates it throws InvalidOperationException.
            foreach (ConstructionPhaseSetting setting in deleteList)
            {
                _constPhaseSetting.Remove(setting);
            }
            return true;
        }
        /// <summary>
        /// Rebuilds the edit buffer from the committed settings. Call it before the user edits
        /// ConstructionPhaseSettingTemp, because ProcessTempPhases pairs entries by the
        /// PhaseHoldTypeKey set here.
        /// </summary>
        public void SetPhasesIntoPhaseTemp()
        {
            // Clearing drops any earlier edits, so temp entries from an abandoned edit do not
            // survive into the next merge.
            _constPhaseSettingTemp.Clear();
            foreach (ConstructionPhaseSetting setting in _constPhaseSetting)
            {
                // CalculateKey runs before PhaseHoldTypeKey is recorded, so the hold key is the
                // freshly computed type key. The committed setting and its copy both carry it.
                setting.CalculateKey();
                setting.PhaseHoldTypeKey = setting.PhaseTypeKey;
                _constPhaseSettingTemp.Add(setting.ShallowCopy());
            }
        }
        /// <summary>
        /// Merges the edited temp list into the committed phases and returns true. On any exception
        /// it stores the message in LastError, rebuilds _constPhaseSetting from a snapshot and
        /// returns false. defaultConstruction supplies template phases and the "DefaultEquipment"
        /// list; openedProject supplies the land-use figures.
        /// </summary>
        public bool ProcessTempPhases(Construction defaultConstruction, Project openedProject)
        {
            bool result = true;
            _error = string.Empty;
            List<ConstructionPhaseSetting> settingsToRemove = new List<ConstructionPhaseSetting>();
            List<ConstructionPhaseSetting> revertList = new List<ConstructionPhaseSetting>();
            // The snapshot copies each committed setting before anything changes. The catch block
            // restores only _constPhaseSetting from it, so phase objects and _settings entries
            // changed before an exception keep those changes.
            foreach (ConstructionPhaseSetting setting in _constPhaseSetting)
            {
                revertList.Add(setting.ShallowCopy());
            }
            try
            {
                // Go through each phase we have in the actual list to see if we need to remove or change some, and
                // remove those that we need to later.
                foreach (ConstructionPhaseSetting setting in _constPhaseSetting)
                {
                    // Pairs by PhaseHoldTypeKey, the key recorded when the copy was made, so the
                    // pairing holds even after the temp copy's type, dates or key were edited.
                    ConstructionPhaseSetting tempSetting = 
                        _constPhaseSettingTemp.Find(delegate(ConstructionPhaseSetting p)
                            { return p.PhaseHoldTypeKey == setting.PhaseHoldTypeKey; });
                    if (tempSetting != null)
                    {
                        // Recomputes the temp copy's key from its edited values so the comparisons
                        // below see its current PhaseKey.
                        tempSetting.CalculateKey();
                        // First case: neither key nor type changed. Only work days, description
                        // and the named-list name are copied, and the phase object stays as it is.
                        if (tempSetting.PhaseKey == setting.PhaseKey && tempSetting.PhaseType == setting.PhaseType)
                        {
                            setting.WorkDaysPerWeek = tempSetting.WorkDaysPerWeek;
                            setting.PhaseDesc = tempSetting.PhaseDesc;
                            setting.CheckIfNewNamedEquip(tempSetting.NamedEquipment);
                        }
                        else
                        {
                            // Second case: same type, new key. The setting takes the new dates and
                            // recomputes its key. ResetPhaseKey then moves the _settings flags
                            // from the hold key to the new type key and renames the phase object,
                            // keeping its data.
                            if (tempSetting.PhaseType == setting.PhaseType)
                            {
                                setting.WorkDaysPerWeek = tempSetting.WorkDaysPerWeek;
                                setting.PhaseDesc = tempSetting.PhaseDesc;
                                setting.CheckIfNewNamedEquip(tempSetting.NamedEquipment);
                                setting.StartDate = tempSetting.StartDate;
                                setting.EndDate = tempSetting.EndDate;
                                setting.CalculateKey();
                                ResetPhaseKey(setting.PhaseHoldTypeKey, setting.PhaseTypeKey, setting.PhaseType, setting.WorkDaysPerWeek);
                            }
                            else
                            {
                                // Third case: the type changed. RemovePhase deletes the old phase
                                // object and flags while PhaseType and PhaseKey still hold the old
                                // values; after they are overwritten it would search the wrong
                                // list. AddPhase then builds a fresh phase of the new type from
                                // the template.
                                setting.StartDate = tempSetting.StartDate;
                                setting.EndDate = tempSetting.EndDate;
                                setting.WorkDaysPerWeek = tempSetting.WorkDaysPerWeek;
                                setting.PhaseDesc = tempSetting.PhaseDesc;
                                setting.CheckIfNewNamedEquip(tempSetting.NamedEquipment);
                                RemovePhase(setting.PhaseType, setting.PhaseKey);
                                setting.PhaseType = tempSetting.PhaseType;
                                setting.PhaseKey = tempSetting.PhaseKey;
                                AddPhase(setting.PhaseType, setting.PhaseKey, defaultConstruction, setting.WorkDaysPerWeek,
                                    setting.NamedEquipment);
                            }
                        }
                        // Matched temp entries are removed, so once this loop ends the temp list
                        // holds only phases the user added.
                        _constPhaseSettingTemp.Remove(tempSetting);
                    }
                    else
                    {
                        // A committed setting with no temp partner has been deleted. Its phase
                        // object and flags go now; the setting itself goes after the loop.
                        RemovePhase(setting.PhaseType, setting.PhaseKey);
                        settingsToRemove.Add(setting);
                    }
                }
                foreach (ConstructionPhaseSetting setting in settingsToRemove)
                {
                    _constPhaseSetting.Remove(setting);
                }
                // Each remaining temp entry is a new phase. Its copy is committed and AddPhase
                // creates its phase object from the template, flagged on with mitigation off.
                foreach (ConstructionPhaseSetting setting in _constPhaseSettingTemp)
                {
                    ConstructionPhaseSetting newSetting = setting.ShallowCopy();
                    _constPhaseSetting.Add(newSetting);
                    AddPhase(setting.PhaseType, setting.PhaseKey, defaultConstruction, newSetting.WorkDaysPerWeek,
                        setting.NamedEquipment);
                }
                // For settings whose GetNEFlag returns true, equipment and "OF" mitigations are
                // reloaded from their named list. SetNEFlagOFF is called afterwards, so the next
                // merge reloads only if the flag is set again.
                foreach (ConstructionPhaseSetting setting in _constPhaseSetting)
                {
                    if (setting.GetNEFlag())
                    {
                        List<ConstructionEquipment> nedList;
                        List<ConstructionMitigation> nedMitList = new List<ConstructionMitigation>();
                        // An empty name or "DefaultEquipList" selects the default Construction's
                        // "DefaultEquipment" list together with an empty mitigation list. If the
                        // default list is missing, the throw sends control to the catch block and
                        // the settings are reverted.
                        if (setting.NamedEquipment == "DefaultEquipList" || setting.NamedEquipment == string.Empty)
                        {
                            defaultConstruction._namedEquipLists.TryGetValue("DefaultEquipment", out nedList);
                            if (nedList == null)
                                throw new InvalidDataException("The Default File is corrupt.");
                        }
                        else
                        {
                            // A name missing from _namedEquipDict yields an empty equipment list
                            // here, whereas AddPhase falls back to the default list. A missing
                            // mitigation entry also yields an empty list.
                            _namedEquipDict.TryGetValue(setting.NamedEquipment, out nedList);
                            if (nedList == null)
                            {
                                nedList = new List<ConstructionEquipment>();
                            }
                            _namedEquipMitDict.TryGetValue(setting.NamedEquipment, out nedMitList);
                            if (nedMitList == null)
                                nedMitList = new List<ConstructionMitigation>();
                        }
                        // These locals are captured by the Find delegates below.
                        string phaseType = setting.PhaseType;
                        string phaseKey = setting.PhaseKey;
                        if (phaseType == NavAction.ConstructionAsphalt.ToString())
                        {
                            ConstructionPhaseAsphalt ap = _asphaltPhases.Find(delegate(ConstructionPhaseAsphalt p)
                                { return p.PhaseKey == phaseKey; });
                            if (ap != null)
                            {
                                // Unhooking before the lists change and hooking after lets
                                // HookEquipAndMit rebuild the links between equipment and
                                // mitigation over the new items.
                                ap.UnHookEquipAndMit();
                                ap.AsphaltEquip.Clear();
                                foreach (ConstructionEquipment equip in nedList)
                                {
                                    ap.AsphaltEquip.Add(equip.ShallowCopy());
                                }
                                // Every mitigation with GroupID "OF" is dropped and the named
                                // list's mitigations are added. With the default list nothing is
                                // added back, so the phase ends with no "OF" entries.
                                ap.Mitigation.RemoveAll(delegate(ConstructionMitigation p) { return p.GroupID == "OF"; });
                                foreach (ConstructionMitigation mit in nedMitList)
                                {
                                    ap.Mitigation.Add(mit.ShallowCopy());
                                }
                                ap.HookEquipAndMit();
                            }
                        }
                        else if (phaseType == NavAction.ConstructionBldgConstruction.ToString())
                        {
                            // Building phase: same unhook, replace equipment, replace "OF"
                            // mitigations, rehook sequence on BldgEquip.
                            ConstructionPhaseConstruction cp = _constructionPhases.Find(delegate(ConstructionPhaseConstruction p)
                                { return p.PhaseKey == phaseKey; });
                            if (cp != null)
                            {
                                cp.UnHookEquipAndMit();
                                cp.BldgEquip.Clear();
                                foreach (ConstructionEquipment equip in nedList)
                                {
                                    cp.BldgEquip.Add(equip.ShallowCopy());
                                }
                                cp.Mitigation.RemoveAll(delegate(ConstructionMitigation p) { return p.GroupID == "OF"; });
                                foreach (ConstructionMitigation mit in nedMitList)
                                {
                                    cp.Mitigation.Add(mit.ShallowCopy());
                                }
                                cp.HookEquipAndMit();
                            }
                        }
                        else if (phaseType == NavAction.ConstructionDemolition.ToString())
                        {
                            // Demolition phase: same sequence on DemoExhaust.
                            ConstructionPhaseDemo dp = _demoPhases.Find(delegate(ConstructionPhaseDemo p)
                                { return p.PhaseKey == phaseKey; });
                            if (dp != null)
                            {
                                dp.UnHookEquipAndMit();
                                dp.DemoExhaust.Clear();
                                foreach (ConstructionEquipment equip in nedList)
                                {
                                    dp.DemoExhaust.Add(equip.ShallowCopy());
                                }
                                dp.Mitigation.RemoveAll(delegate(ConstructionMitigation p) { return p.GroupID == "OF"; });
                                foreach (ConstructionMitigation mit in nedMitList)
                                {
                                    dp.Mitigation.Add(mit.ShallowCopy());
                                }
                                dp.HookEquipAndMit();
                            }
                        }
                        else if (phaseType == NavAction.ConstructionFineSiteGrading.ToString())
                        {
                            // Fine grading: same sequence on SiteEquip.
                            ConstructionPhaseFineGrading fg = _fineGradingPhases.Find(delegate(ConstructionPhaseFineGrading p)
                                { return p.PhaseKey == phaseKey; });
                            if (fg != null)
                            {
                                fg.UnHookEquipAndMit();
                                fg.SiteEquip.Clear();
                                foreach (ConstructionEquipment equip in nedList)
                                {
                                    fg.SiteEquip.Add(equip.ShallowCopy());
                                }
                                fg.Mitigation.RemoveAll(delegate(ConstructionMitigation p) { return p.GroupID == "OF"; });
                                foreach (ConstructionMitigation mit in nedMitList)
                                {
                                    fg.Mitigation.Add(mit.ShallowCopy());
                                }
                                fg.HookEquipAndMit();
                            }
                        }
                        else if (phaseType == NavAction.ConstructionMassSiteGrading.ToString())
                        {
                            // Mass grading: same sequence on SiteEquip.
                            ConstructionPhaseMassGrading mg = _massGradingPhases.Find(delegate(ConstructionPhaseMassGrading p)
                                { return p.PhaseKey == phaseKey; });
                            if (mg != null)
                            {
                                mg.UnHookEquipAndMit();
                                mg.SiteEquip.Clear();
                                foreach (ConstructionEquipment equip in nedList)
                                {
                                    mg.SiteEquip.Add(equip.ShallowCopy());
                                }
                                mg.Mitigation.RemoveAll(delegate(ConstructionMitigation p) { return p.GroupID == "OF"; });
                                foreach (ConstructionMitigation mit in nedMitList)
                                {
                                    mg.Mitigation.Add(mit.ShallowCopy());
                                }
                                mg.HookEquipAndMit();
                            }
                        }
                        else if (phaseType == NavAction.ConstructionTrenching.ToString())
                        {
                            // Trenching: same sequence on TrenchingEquip. Coating has no branch
                            // and keeps its mitigations.
                            ConstructionPhaseTrenching tp = _trenchingPhases.Find(delegate(ConstructionPhaseTrenching p)
                                { return p.PhaseKey == phaseKey; });
                            if (tp != null)
                            {
                                tp.UnHookEquipAndMit();
                                tp.TrenchingEquip.Clear();
                                foreach (ConstructionEquipment equip in nedList)
                                {
                                    tp.TrenchingEquip.Add(equip.ShallowCopy());
                                }
                                tp.Mitigation.RemoveAll(delegate(ConstructionMitigation p) { return p.GroupID == "OF"; });
                                foreach (ConstructionMitigation mit in nedMitList)
                                {
                                    tp.Mitigation.Add(mit.ShallowCopy());
                                }
                                tp.HookEquipAndMit();
                            }
                        }
                        // The flag is cleared even when no phase object was found for the setting.
                        setting.SetNEFlagOFF();
                    }
                    
                }
                // Sorting by StartDate keeps the committed list in chronological order, the same
                // order ReadXml leaves it in.
                _constPhaseSetting.Sort(delegate(ConstructionPhaseSetting s1, ConstructionPhaseSetting s2)
                    { return s1.StartDate.CompareTo(s2.StartDate); });
                // SetLanduseData refreshes acreage on phases that follow land use.
                // ResetAllEquip(true) then recomputes equipment counts from that acreage, and for
                // equipment flagged ResetWithLanduse it also overwrites the amounts and hours that
                // AddPhase derived from the template's acreage.
                SetLanduseData(openedProject);
                ResetAllEquip(true);
            }
            catch (Exception ex)
            {
                // The message of whatever was thrown becomes LastError, including the "The Default
                // File is corrupt." text from the default-list checks.
                _error = ex.Message;
                _constPhaseSetting.Clear();
                foreach (ConstructionPhaseSetting setting in revertList)
                {
                    _constPhaseSetting.Add(setting.ShallowCopy());
                }
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Deletes a phase's two _settings flags and its phase object, unhooking equipment first
        /// for the types that have it. Each missing piece is skipped, so an unknown key changes
        /// nothing.
        /// </summary>
        private void RemovePhase(string phaseType, string phaseKey)
        {
            string mitTypeKey;
            if(_settings.ContainsKey(phaseType + ":" + phaseKey))
                _settings.Remove(phaseType + ":" + phaseKey);
            // The mitigation flag key turns "Construction" into "ConstructionMit". Replace would
            // also change the second "Construction" in "ConstructionBldgConstruction" and give
            // "ConstructionMitBldgConstructionMit", so that type uses a fixed string. For example,
            // "ConstructionTrenching" becomes "ConstructionMitTrenching".
            if (phaseType.Contains("BldgConstruction"))
                mitTypeKey = "ConstructionMitBldgConstruction";
            else
                mitTypeKey = phaseType.Replace("Construction", "ConstructionMit");
            if (_settings.ContainsKey(mitTypeKey + ":" + phaseKey))
                _settings.Remove(mitTypeKey + ":" + phaseKey);
            // Removes only the first phase with this key from the list for this type.
            if (phaseType == NavAction.ConstructionAsphalt.ToString())
            {
                ConstructionPhaseAsphalt ap = _asphaltPhases.Find(delegate(ConstructionPhaseAsphalt p)
                    { return p.PhaseKey == phaseKey; });
                if (ap != null)
                {
                    ap.UnHookEquipAndMit();
                    _asphaltPhases.Remove(ap);
                }
            }
            else if (phaseType == NavAction.ConstructionBldgConstruction.ToString())
            {
                ConstructionPhaseConstruction cp = _constructionPhases.Find(delegate(ConstructionPhaseConstruction p)
                    { return p.PhaseKey == phaseKey; });
                if (cp != null)
                {
                    cp.UnHookEquipAndMit();
                    _constructionPhases.Remove(cp);
                }
            }
            else if (phaseType == NavAction.ConstructionCoating.ToString())
            {
                // Coating phases are removed without unhooking; this class never calls
                // HookEquipAndMit on them.
                ConstructionPhaseCoating cp = _coatingPhases.Find(delegate(ConstructionPhaseCoating p)
                    { return p.PhaseKey == phaseKey; });
                if (cp != null)
                    _coatingPhases.Remove(cp);
            }
            else if (phaseType == NavAction.ConstructionDemolition.ToString())
            {
                ConstructionPhaseDemo dp = _demoPhases.Find(delegate(ConstructionPhaseDemo p)
                    { return p.PhaseKey == phaseKey; });
                if (dp != null)
                {
                    dp.UnHookEquipAndMit();
                    _demoPhases.Remove(dp);
                }
            }
            else if (phaseType == NavAction.ConstructionFineSiteGrading.ToString())
            {
                ConstructionPhaseFineGrading fg = _fineGradingPhases.Find(delegate(ConstructionPhaseFineGrading p)
                    { return p.PhaseKey == phaseKey; });
                if (fg != null)
                {
                    fg.UnHookEquipAndMit();
                    _fineGradingPhases.Remove(fg);
                }
            }
            else if (phaseType == NavAction.ConstructionMassSiteGrading.ToString())
            {
                ConstructionPhaseMassGrading mg = _massGradingPhases.Find(delegate(ConstructionPhaseMassGrading p)
                    { return p.PhaseKey == phaseKey; });
                if (mg != null)
                {
                    mg.UnHookEquipAndMit();
                    _massGradingPhases.Remove(mg);
                }
            }
            else if (phaseType == NavAction.ConstructionTrenching.ToString())
            {
                ConstructionPhaseTrenching tp = _trenchingPhases.Find(delegate(ConstructionPhaseTrenching p)
                    { return p.PhaseKey == phaseKey; });
                if (tp != null)
                {
                    tp.UnHookEquipAndMit();
                    _trenchingPhases.Remove(tp);
                }
            }
        }
        /// <summary>
        /// Registers flags for a new phase and appends a deep copy of the default Construction's
        /// first phase of that type. The copy's equipment is replaced from the chosen list and its
        /// counts are derived from land use. The default's list for the type must not be empty, or
        /// indexing [0] throws ArgumentOutOfRangeException.
        /// </summary>
        private void AddPhase(string phaseType, string phaseKey, Construction defaultConstruction, 
            int workDaysPerWeek, string namedEquipList)
        {
            string mitTypeKey;
            List<ConstructionEquipment> eList;
            // Existing flags are kept. A new phase starts on (1) with its mitigation off (0).
            if(!_settings.ContainsKey(phaseType + ":" + phaseKey))
                _settings.Add(phaseType + ":" + phaseKey, 1);
            if (phaseType.Contains("BldgConstruction"))
                mitTypeKey = "ConstructionMitBldgConstruction";
            else
                mitTypeKey = phaseType.Replace("Construction", "ConstructionMit");
            if (!_settings.ContainsKey(mitTypeKey + ":" + phaseKey))
                _settings.Add(mitTypeKey + ":" + phaseKey, 0);
            // An empty name or "DefaultEquipList" selects the default Construction's list, and a
            // missing default list throws InvalidDataException to the caller.
            if (namedEquipList == "DefaultEquipList" || namedEquipList == string.Empty)
            {
                defaultConstruction._namedEquipLists.TryGetValue("DefaultEquipment", out eList);
                if (eList == null)
                    throw new InvalidDataException("The Default File is corrupt.");
            }
            else
            {
                _namedEquipDict.TryGetValue(namedEquipList, out eList);
                if (eList == null)
                {
                    // If the user edited the ned file and this is not there then don't kill everything, just  use
                    // the defaults
                    defaultConstruction._namedEquipLists.TryGetValue("DefaultEquipment", out eList);
                    // The fallback also fails when the default Construction lacks
                    // "DefaultEquipment".
                    if (eList == null)
                        throw new InvalidDataException("The Default File is corrupt.");
                }
            }
            if (phaseType == NavAction.ConstructionAsphalt.ToString())
            {
                // DeepClone gives the new phase its own copy of the template, so later edits to it
                // leave defaultConstruction unchanged.
                ConstructionPhaseAsphalt ao = (ConstructionPhaseAsphalt)DeepClone(
                    defaultConstruction._asphaltPhases[0]);
                if (ao != null)
                {
                    // The key is set before anything else, because it links the phase to its
                    // setting and, for grading, decides the soil day count.
                    ao.PhaseKey = phaseKey;
                    ao.AsphaltEquip.Clear();
                    foreach (ConstructionEquipment equip in eList)
                    {
                        ao.AsphaltEquip.Add(equip.ShallowCopy());
                    }
                    ao.HookEquipAndMit();
                    // fullReset is true here, so equipment flagged ResetWithLanduse also takes
                    // amount and hours from the tables. The asphalt rules measure the template's
                    // AsphaltSetting.Acres.
                    ProcessAsphaltEquip(ao.AsphaltEquip, true, ao.AsphaltSetting.Acres);
                    _asphaltPhases.Add(ao);
                }
            }
            else if (phaseType == NavAction.ConstructionBldgConstruction.ToString())
            {
                ConstructionPhaseConstruction ao = (ConstructionPhaseConstruction)DeepClone(
                    defaultConstruction._constructionPhases[0]);
                if (ao != null)
                {
                    ao.PhaseKey = phaseKey;
                    ao.BldgEquip.Clear();
                    foreach (ConstructionEquipment equip in eList)
                    {
                        ao.BldgEquip.Add(equip.ShallowCopy());
                    }
                    ao.HookEquipAndMit();
                    // Building rules use the class-wide _totalDisturbed as it stands before the
                    // caller refreshes land use.
                    ProcessBldgEquip(ao.BldgEquip, true);
                    _constructionPhases.Add(ao);
                }
            }
            else if (phaseType == NavAction.ConstructionCoating.ToString())
            {
                // Coating has no equipment list. Only the key is set and the template data is
                // kept.
                ConstructionPhaseCoating ao = (ConstructionPhaseCoating)DeepClone(
                    defaultConstruction._coatingPhases[0]);
                if (ao != null)
                {
                    ao.PhaseKey = phaseKey;
                    _coatingPhases.Add(ao);
                }
            }
            else if (phaseType == NavAction.ConstructionDemolition.ToString())
            {
                ConstructionPhaseDemo ao = (ConstructionPhaseDemo)DeepClone(
                    defaultConstruction._demoPhases[0]);
                if (ao != null)
                {
                    ao.PhaseKey = phaseKey;
                    ao.DemoExhaust.Clear();
                    foreach (ConstructionEquipment equip in eList)
                    {
                        ao.DemoExhaust.Add(equip.ShallowCopy());
                    }
                    ao.HookEquipAndMit();
                    // Demolition rules also use the class-wide _totalDisturbed.
                    ProcessDemoEquip(ao.DemoExhaust, true);
                    _demoPhases.Add(ao);
                }
            }
            else if (phaseType == NavAction.ConstructionFineSiteGrading.ToString())
            {
                ConstructionPhaseFineGrading ao = (ConstructionPhaseFineGrading)DeepClone(
                    defaultConstruction._fineGradingPhases[0]);
                if (ao != null)
                {
                    ao.PhaseKey = phaseKey;
                    ao.SiteEquip.Clear();
                    foreach (ConstructionEquipment equip in eList)
                    {
                        ao.SiteEquip.Add(equip.ShallowCopy());
                    }
                    ao.HookEquipAndMit();
                    // Fine grading is measured by the template's SiteAcreage.TotalDisturbed. The
                    // soil day count then comes from the phase key and the work days per week.
                    ProcessGradingEquip(ao.SiteEquip, true, 1, ao.SiteAcreage.TotalDisturbed);
                    double days = DateCalc.CalcNumDaysFromKey(phaseKey, workDaysPerWeek);
                    // Convert.ToInt32 on a double rounds to the nearest integer, with halves going
                    // to the even neighbour: 12.5 becomes 12 and 13.5 becomes 14.
                    ao.SiteSoil.NumberDays = Convert.ToInt32(days);
                    _fineGradingPhases.Add(ao);
                }
            }
            else if (phaseType == NavAction.ConstructionMassSiteGrading.ToString())
            {
                ConstructionPhaseMassGrading ao = (ConstructionPhaseMassGrading)DeepClone(
                    defaultConstruction._massGradingPhases[0]);
                if (ao != null)
                {
                    ao.PhaseKey = phaseKey;
                    ao.SiteEquip.Clear();
                    foreach (ConstructionEquipment equip in eList)
                    {
                        ao.SiteEquip.Add(equip.ShallowCopy());
                    }
                    ao.HookEquipAndMit();
                    // Mass grading follows the same steps as fine grading, measured by its own
                    // template acreage.
                    ProcessGradingEquip(ao.SiteEquip, true, 0, ao.SiteAcreage.TotalDisturbed);
                    double days = DateCalc.CalcNumDaysFromKey(phaseKey, workDaysPerWeek);
                    ao.SiteSoil.NumberDays = Convert.ToInt32(days);
                    _massGradingPhases.Add(ao);
                }
            }
            else if (phaseType == NavAction.ConstructionTrenching.ToString())
            {
                ConstructionPhaseTrenching ao = (ConstructionPhaseTrenching)DeepClone(
                    defaultConstruction._trenchingPhases[0]);
                if (ao != null)
                {
                    ao.PhaseKey = phaseKey;
                    ao.TrenchingEquip.Clear();
                    foreach (ConstructionEquipment equip in eList)
                    {
                        ao.TrenchingEquip.Add(equip.ShallowCopy());
                    }
                    ao.HookEquipAndMit();
                    // Trenching rules use the class-wide _totalDisturbed.
                    ProcessTrenchingEquip(ao.TrenchingEquip, true);
                    _trenchingPhases.Add(ao);
                }
            }
        }
        /// <summary>
        /// Moves a phase's flags from its old type key to the new one, keeping their values, and
        /// renames the phase object's PhaseKey. Grading phases also recount soil days. Flags
        /// missing under the old key are created as on (1) and mitigation off (0).
        /// </summary>
        private void ResetPhaseKey(string oldPhaseTypeKey, string newPhaseTypeKey, string phaseType, int workDaysPerWeek)
        {
            int setting = 1, mitSetting = 0;
            string mitTypeKey;
            // Same mitigation-key mapping as RemovePhase, with the fixed string for the building
            // type.
            if (phaseType.Contains("BldgConstruction"))
                mitTypeKey = "ConstructionMitBldgConstruction";
            else
                mitTypeKey = phaseType.Replace("Construction", "ConstructionMit");
            // Both keys are split on ':' to get the bare phase keys. A key without a colon gives
            // an empty phase key, and no phase object is renamed in that case.
            string[] split = oldPhaseTypeKey.Split(":".ToCharArray());
            string oldPhaseKey = "";
            if (split.Length > 1)
                oldPhaseKey = split[1];
            string[] newSplit = newPhaseTypeKey.Split(":".ToCharArray());
            string newPhaseKey = "";
            if (newSplit.Length > 1)
                newPhaseKey = newSplit[1];
            // For example, an old "ConstructionTrenching:A" flagged 0 with
            // "ConstructionMitTrenching:A" flagged 1 leaves "…Trenching:B" at 0 and
            // "ConstructionMitTrenching:B" at 1, and both ":A" entries are gone.
            if (_settings.ContainsKey(oldPhaseTypeKey))
            {
                setting = _settings[oldPhaseTypeKey];
                _settings.Remove(oldPhaseTypeKey);
            }
            if (_settings.ContainsKey(mitTypeKey + ":" + oldPhaseKey))
            {
                mitSetting = _settings[mitTypeKey + ":" + oldPhaseKey];
                _settings.Remove(mitTypeKey + ":" + oldPhaseKey);
            }
            // A flag that already exists under the new key wins, and the moved value is dropped.
            if(!_settings.ContainsKey(newPhaseTypeKey))
                _settings.Add(newPhaseTypeKey, setting);
            if (!_settings.ContainsKey(mitTypeKey + ":" + newPhaseKey))
                _settings.Add(mitTypeKey + ":" + newPhaseKey, mitSetting);
            // Renaming depends only on the old key having a colon. The phase is looked up under
            // its old PhaseKey in the list for its type.
            if (split.Length > 1)
            {
                if (phaseType == NavAction.ConstructionAsphalt.ToString())
                {
                    ConstructionPhaseAsphalt ap = _asphaltPhases.Find(delegate(ConstructionPhaseAsphalt p)
                        { return p.PhaseKey == oldPhaseKey; });
                    if(ap != null)
                        ap.PhaseKey = newPhaseKey;
                }
                else if (phaseType == NavAction.ConstructionBldgConstruction.ToString())
                {
                    ConstructionPhaseConstruction cp = _constructionPhases.Find(delegate(ConstructionPhaseConstruction p)
                        { return p.PhaseKey == oldPhaseKey; });
                    if(cp != null)
                        cp.PhaseKey = newPhaseKey;
                }
                else if (phaseType == NavAction.ConstructionCoating.ToString())
                {
                    ConstructionPhaseCoating cp = _coatingPhases.Find(delegate(ConstructionPhaseCoating p)
                        { return p.PhaseKey == oldPhaseKey; });
                    if(cp != null)
                        cp.PhaseKey = newPhaseKey;
                }
                else if (phaseType == NavAction.ConstructionDemolition.ToString())
                {
                    ConstructionPhaseDemo dp = _demoPhases.Find(delegate(ConstructionPhaseDemo p)
                        { return p.PhaseKey == oldPhaseKey; });
                    if(dp != null)
                        dp.PhaseKey = newPhaseKey;
                }
                else if (phaseType == NavAction.ConstructionFineSiteGrading.ToString())
                {
                    ConstructionPhaseFineGrading fg = _fineGradingPhases.Find(delegate(ConstructionPhaseFineGrading p)
                        { return p.PhaseKey == oldPhaseKey; });
                    if (fg != null)
                    {
                        fg.PhaseKey = newPhaseKey;
                        // A new key can mean new dates, so the soil day count is recomputed with
                        // the current work days per week.
                        double days = DateCalc.CalcNumDaysFromKey(newPhaseKey, workDaysPerWeek);
                        fg.SiteSoil.NumberDays = Convert.ToInt32(days);
                    }
                }
                else if (phaseType == NavAction.ConstructionMassSiteGrading.ToString())
                {
                    ConstructionPhaseMassGrading mg = _massGradingPhases.Find(delegate(ConstructionPhaseMassGrading p)
                        { return p.PhaseKey == oldPhaseKey; });
                    if (mg != null)
                    {
                        mg.PhaseKey = newPhaseKey;
                        double days = DateCalc.CalcNumDaysFromKey(newPhaseKey, workDaysPerWeek);
                        mg.SiteSoil.NumberDays = Convert.ToInt32(days);
                    }
                }
                else if (phaseType == NavAction.ConstructionTrenching.ToString())
                {
                    ConstructionPhaseTrenching tp = _trenchingPhases.Find(delegate(ConstructionPhaseTrenching p)
                        { return p.PhaseKey == oldPhaseKey; });
                    if(tp != null)
                      tp.PhaseKey = newPhaseKey;
                }
            }
        }
        #endregion
        #region Landuse
        /// <summary>
        /// Copies the project's units, square footage and acreage into the three land-use rows,
        /// derives total and disturbed acreage, and pushes them onto the grading and asphalt phases
        /// that follow land use.
        /// </summary>
        public void SetLanduseData(Project openedProject)
        {
            // The rows are created only once. Later calls reuse and overwrite them, and the
            // indexing below assumes at least three rows exist.
            if (_landuseAcreage.Count == 0)
            {
                ConstructionLandUseAcreage lu = new ConstructionLandUseAcreage();
                lu.OrderForDisplay = 1;
                lu.Description = "Residential - Single-Family";
                _landuseAcreage.Add(lu);
                ConstructionLandUseAcreage mlu = new ConstructionLandUseAcreage();
                mlu.OrderForDisplay = 1;
                mlu.Description = "Residential - Multi-Family";
                _landuseAcreage.Add(mlu);
                ConstructionLandUseAcreage nlu= new ConstructionLandUseAcreage();
                nlu.OrderForDisplay = 1;
                nlu.Description = "Nonresidential Land Uses";
                _landuseAcreage.Add(nlu);
            }
            // Row 0 gets single-family figures, row 1 multi-family, and row 2 nonresidential
            // square footage and acreage.
            _landuseAcreage[0].Units = openedProject.SingleFamilyUnits;
            _landuseAcreage[0].Acres = openedProject.SingleFamilyAcreage;
            _landuseAcreage[1].Units = openedProject.MultiFamilyUnits;
            _landuseAcreage[1].Acres = openedProject.MultiFamilyAcreage;
            _landuseAcreage[2].SquareFoot = openedProject.NonResSquareFootage;
            _landuseAcreage[2].Acres = openedProject.NonResAcreage;
            _totalAcreage = openedProject.SingleFamilyAcreage + openedProject.MultiFamilyAcreage + openedProject.NonResAcreage;
            // Disturbed acreage is a quarter of the total, passed through DataValidation.myRound
            // with 2. For example, 12 + 4 + 4 = 20 acres give 5.
            _totalDisturbed = DataValidation.myRound(_totalAcreage * .25, 2);
            foreach (ConstructionPhaseMassGrading g in _massGradingPhases)
            {
                // Phases with ResetWithLanduse off keep their own acreage. Grading phases that
                // follow land use get both the total and the disturbed figure.
                if (g.SiteAcreage.ResetWithLanduse)
                {
                    g.SiteAcreage.TotalAcreage = _totalAcreage;
                    g.SiteAcreage.TotalDisturbed = _totalDisturbed;
                }
            }
            foreach (ConstructionPhaseFineGrading g in _fineGradingPhases)
            {
                if (g.SiteAcreage.ResetWithLanduse)
                {
                    g.SiteAcreage.TotalAcreage = _totalAcreage;
                    g.SiteAcreage.TotalDisturbed = _totalDisturbed;
                }
            }
            foreach (ConstructionPhaseAsphalt ap in _asphaltPhases)
            {
                if (ap.AsphaltSetting.ResetWithLanduse)
                {
                    // Asphalt acres follow the disturbed figure, not the total.
                    ap.AsphaltSetting.Acres = _totalDisturbed;
                }
            }
        }
        /// <summary>
        /// Re-derives equipment counts for every phase type except coating. With fullReset true,
        /// equipment flagged ResetWithLanduse also has its amount and hours overwritten; with false
        /// only EquipmentFromLanduse changes, so user-entered amounts stay.
        /// </summary>
        public void ResetAllEquip(bool fullReset)
        {
            ResetDemoEquipFromLanduse(fullReset);
            ResetFineGradingEquipFromLanduse(fullReset);
            ResetMassGradingEquipFromLanduse(fullReset);
            ResetBldgEquipFromLanduse(fullReset);
            ResetAshaltEquipFromLanduse(fullReset);
            ResetTrenchingEquipFromLanduse(fullReset);
        }
        /// <summary>
        /// Demolition rules read the class-wide _totalDisturbed, so SetLanduseData should run first
        /// for the figures to be current.
        /// </summary>
        public void ResetDemoEquipFromLanduse(bool fullReset)
        {
            foreach (ConstructionPhaseDemo dp in _demoPhases)
            {
                ProcessDemoEquip(dp.DemoExhaust, fullReset);
            }
        }
        /// <summary>
        /// Picks a count for each item by OrderForDisplay and an acreage band and stores it in
        /// EquipmentFromLanduse. Amount and hours are copied only on a full reset of items flagged
        /// ResetWithLanduse. Other OrderForDisplay values, and acreage of 0 or less, give count 0,
        /// with amount 0 and 8 hours on a full reset.
        /// </summary>
        private void ProcessDemoEquip(List<ConstructionEquipment> equipList, bool fullReset)
        {
            foreach (ConstructionEquipment equip in equipList)
            {
                if (_totalDisturbed > 0)
                {
                    switch (equip.OrderForDisplay)
                    {
                        case 4:
                            // With 8 disturbed acres the count is 1. Above 10 acres it is 0. A
                            // full reset sets 8 hours in either band.
                            if (_totalDisturbed <= 10)
                            {
                                equip.EquipmentFromLanduse = 1;
                                if (fullReset && equip.ResetWithLanduse)
                                {
                                    equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                    equip.HoursPerDay = 8;
                                }
                            }
                            else
                            {
                                equip.EquipmentFromLanduse = 0;
                                if (fullReset && equip.ResetWithLanduse)
                                {
                                    equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                    equip.HoursPerDay = 8;
                                }
                            }
                            break;
                        case 25:
                            // Example: 4 acres give 1 unit for 1 hour, 12 acres give 1 unit for 8
                            // hours, and 20 acres give 2 units for 8 hours.
                            if (_totalDisturbed <= 15)
                                equip.EquipmentFromLanduse = 1;
                            else
                                equip.EquipmentFromLanduse = 2;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                if (_totalDisturbed <= 5)
                                    equip.HoursPerDay = 1;
                                else
                                    equip.HoursPerDay = 8;
                            }
                            break;
                        case 9:
                            // No units up to 15 acres and 3 units above. A full reset sets 8 hours
                            // in both bands.
                            if (_totalDisturbed <= 15)
                                equip.EquipmentFromLanduse = 0;
                            else
                                equip.EquipmentFromLanduse = 3;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                equip.HoursPerDay = 8;
                            }
                            break;
                        case 32:
                            // Three bands: up to 5 acres gives 2 units for 6 hours, over 5 and up
                            // to 15 gives 3 units for 8 hours, and above 15 gives 0 units.
                            if (_totalDisturbed <= 5)
                                equip.EquipmentFromLanduse = 2;
                            else if (_totalDisturbed <= 15)
                                equip.EquipmentFromLanduse = 3;
                            else
                                equip.EquipmentFromLanduse = 0;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                if (_totalDisturbed <= 5)
                                    equip.HoursPerDay = 6;
                                else
                                    equip.HoursPerDay = 8;
                            }
                            break;
                        default:
                            equip.EquipmentFromLanduse = 0;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = 0;
                                equip.HoursPerDay = 8;
                            }
                            break;
                    }
                }
                else
                {
                    // With no disturbed acreage every item is zeroed, whatever its
                    // OrderForDisplay.
                    equip.EquipmentFromLanduse = 0;
                    if (fullReset && equip.ResetWithLanduse)
                    {
                        equip.EquipmentAmount = 0;
                        equip.HoursPerDay = 8;
                    }
                }
            }
        }
        /// <summary>
        /// Each fine-grading phase is measured by its own SiteAcreage.TotalDisturbed, not the
        /// project-wide figure.
        /// </summary>
        public void ResetFineGradingEquipFromLanduse(bool fullReset)
        {
            foreach (ConstructionPhaseFineGrading fg in _fineGradingPhases)
            {
                ProcessGradingEquip(fg.SiteEquip, fullReset, 1, fg.SiteAcreage.TotalDisturbed);
            }
        }
        /// <summary>
        /// Mass grading uses the same table as fine grading, again with each phase's own disturbed
        /// acreage.
        /// </summary>
        public void ResetMassGradingEquipFromLanduse(bool fullReset)
        {
            foreach (ConstructionPhaseMassGrading mg in _massGradingPhases)
            {
                ProcessGradingEquip(mg.SiteEquip, fullReset, 0, mg.SiteAcreage.TotalDisturbed);
            }
        }
        /// <summary>
        /// Same pattern as the demolition rules, with bands that reach past 189 acres and with the
        /// acreage passed in by the caller.
        /// </summary>
        private void ProcessGradingEquip(List<ConstructionEquipment> equipList, bool fullReset, int gradeType, double totalDisturbed)
        {
            foreach (ConstructionEquipment equip in equipList)
            {
                if (totalDisturbed > 0)
                {
                    switch (equip.OrderForDisplay)
                    {
                        case 9:
                            // The count is 1 only over 15 and up to 86 acres and 0 otherwise, so
                            // 50 acres give 1 unit and 100 acres none.
                            if (totalDisturbed <= 15)
                                equip.EquipmentFromLanduse = 0;
                            else if (totalDisturbed <= 86)
                                equip.EquipmentFromLanduse = 1;
                            else
                                equip.EquipmentFromLanduse = 0;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                equip.HoursPerDay = 8;
                            }
                            break;
                        case 32:
                            // The count rises and then falls with acreage: up to 5 gives 1, up to
                            // 15 gives 2, up to 78 gives 3, up to 112 gives 2, up to 151 gives 1,
                            // and above that 0. For example, 100 acres give 2 units for 8 hours.
                            if (totalDisturbed <= 5)
                                equip.EquipmentFromLanduse = 1;
                            else if (totalDisturbed <= 15)
                                equip.EquipmentFromLanduse = 2;
                            else if (totalDisturbed <= 78)
                                equip.EquipmentFromLanduse = 3;
                            else if (totalDisturbed <= 112)
                                equip.EquipmentFromLanduse = 2;
                            else if (totalDisturbed <= 151)
                                equip.EquipmentFromLanduse = 1;
                            else
                                equip.EquipmentFromLanduse = 0;

                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                if (totalDisturbed <= 15)
                                    equip.HoursPerDay = 7;
                                else
                                    equip.HoursPerDay = 8;
                            }
                            break;
                        case 35:
                            // 1 unit up to 86 acres and 2 above, always for 8 hours on a full
                            // reset.
                            if (totalDisturbed <= 86)
                                equip.EquipmentFromLanduse = 1;
                            else
                                equip.EquipmentFromLanduse = 2;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                equip.HoursPerDay = 8;
                            }
                            break;
                        case 12:
                            // Same counts as the previous case, but a full reset gives 6 hours at
                            // 5 acres or less.
                            if (totalDisturbed <= 86)
                                equip.EquipmentFromLanduse = 1;
                            else
                                equip.EquipmentFromLanduse = 2;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                if (totalDisturbed <= 5)
                                    equip.HoursPerDay = 6;
                                else
                                    equip.HoursPerDay = 8;
                            }
                            break;
                        case 20:
                            // Appears only above 112 acres, with 1 unit.
                            if (totalDisturbed <= 112)
                                equip.EquipmentFromLanduse = 0;
                            else
                                equip.EquipmentFromLanduse = 1;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                equip.HoursPerDay = 8;
                            }
                            break;
                        case 25:
                            // Example: 4 acres give 1 unit for 6 hours, 100 acres give 2 units for
                            // 8 hours, and 200 acres give 3.
                            if (totalDisturbed <= 78)
                                equip.EquipmentFromLanduse = 1;
                            else if (totalDisturbed <= 189)
                                equip.EquipmentFromLanduse = 2;
                            else
                                equip.EquipmentFromLanduse = 3;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                if (totalDisturbed <= 5)
                                    equip.HoursPerDay = 6;
                                else
                                    equip.HoursPerDay = 8;
                            }
                            break;
                        case 27:
                            // Example: 40 acres fall in the band over 34 and up to 86 and give 3
                            // units. 20 acres or less give none, and above 151 acres gives 6.
                            if (totalDisturbed <= 20)
                                equip.EquipmentFromLanduse = 0;
                            else if (totalDisturbed <= 34)
                                equip.EquipmentFromLanduse = 2;
                            else if (totalDisturbed <= 86)
                                equip.EquipmentFromLanduse = 3;
                            else if (totalDisturbed <= 138)
                                equip.EquipmentFromLanduse = 4;
                            else if (totalDisturbed <= 151)
                                equip.EquipmentFromLanduse = 5;
                            else
                                equip.EquipmentFromLanduse = 6;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                equip.HoursPerDay = 8;
                            }
                            break;
                         default:
                            equip.EquipmentFromLanduse = 0;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = 0;
                                equip.HoursPerDay = 8;
                            }
                            break;
                    }
                }
                else
                {
                    equip.EquipmentFromLanduse = 0;
                    if (fullReset && equip.ResetWithLanduse)
                    {
                        equip.EquipmentAmount = 0;
                        equip.HoursPerDay = 8;
                    }
                }
            }
        }
        /// <summary>
        /// Building rules read the class-wide _totalDisturbed.
        /// </summary>
        public void ResetBldgEquipFromLanduse(bool fullReset)
        {
            foreach (ConstructionPhaseConstruction cp in _constructionPhases)
            {
                ProcessBldgEquip(cp.BldgEquip, fullReset);
            }
        }
        /// <summary>
        /// Same pattern as the demolition rules, with bands at 1, 10 and 15 acres.
        /// </summary>
        private void ProcessBldgEquip(List<ConstructionEquipment> equipList, bool fullReset)
        {
            foreach (ConstructionEquipment equip in equipList)
            {
                if (_totalDisturbed > 0)
                {
                    switch (equip.OrderForDisplay)
                    {
                        case 5:
                            // The count is always 1 while acreage is positive. Hours rise with
                            // acreage: 0.5 acres give 4 hours, 5 acres 6, and 20 acres 7.
                            equip.EquipmentFromLanduse = 1;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                if (_totalDisturbed <= 1)
                                    equip.HoursPerDay = 4;
                                else if (_totalDisturbed <= 10)
                                    equip.HoursPerDay = 6;
                                else
                                    equip.HoursPerDay = 7;
                            }
                            break;
                        case 34:
                            // The count jumps to 3 over 1 and up to 15 acres, then falls to 1
                            // above 15.
                            if (_totalDisturbed <= 1)
                                equip.EquipmentFromLanduse = 0;
                            else if (_totalDisturbed <= 15)
                                equip.EquipmentFromLanduse = 3;
                            else
                                equip.EquipmentFromLanduse = 1;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                equip.HoursPerDay = 8;
                            }
                            break;
                        case 10:
                            // Example: 12 acres give 2 units for 7 hours, and 30 acres give 3
                            // units for 8 hours.
                            if (_totalDisturbed <= 15)
                                equip.EquipmentFromLanduse = 2;
                            else
                                equip.EquipmentFromLanduse = 3;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                if (_totalDisturbed <= 10)
                                    equip.HoursPerDay = 6;
                                else if (_totalDisturbed <= 15)
                                    equip.HoursPerDay = 7;
                                else
                                    equip.HoursPerDay = 8;
                            }
                            break;
                        case 11:
                            // Besides amount and hours, a full reset of this item also sets
                            // Horsepower to 49.
                            if (_totalDisturbed <= 1)
                                equip.EquipmentFromLanduse = 0;
                            else
                                equip.EquipmentFromLanduse = 1;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                equip.HoursPerDay = 8;
                                equip.Horsepower = 49;
                            }
                            break;
                        case 32:
                            // Above 15 acres the count rises from 1 to 3 while the hours drop from
                            // 8 to 7.
                            if (_totalDisturbed <= 15)
                                equip.EquipmentFromLanduse = 1;
                            else
                                equip.EquipmentFromLanduse = 3;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                if (_totalDisturbed <= 15)
                                    equip.HoursPerDay = 8;
                                else
                                    equip.HoursPerDay = 7;
                            }
                            break;
                        default:
                            equip.EquipmentFromLanduse = 0;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = 0;
                                equip.HoursPerDay = 8;
                            }
                            break;
                    }
                }
                else
                {
                    equip.EquipmentFromLanduse = 0;
                    if (fullReset && equip.ResetWithLanduse)
                    {
                        equip.EquipmentAmount = 0;
                        equip.HoursPerDay = 8;
                    }
                }
            }
        }
        /// <summary>
        /// Asphalt rules use each phase's AsphaltSetting.Acres, which SetLanduseData sets to the
        /// disturbed acreage for phases that follow land use.
        /// </summary>
        public void ResetAshaltEquipFromLanduse(bool fullReset)
        {
            foreach (ConstructionPhaseAsphalt ap in _asphaltPhases)
            {
                ProcessAsphaltEquip(ap.AsphaltEquip, fullReset, ap.AsphaltSetting.Acres);
            }
        }
        /// <summary>
        /// Same pattern as the other equipment rules, with the acreage passed in by the caller.
        /// </summary>
        private void ProcessAsphaltEquip(List<ConstructionEquipment> equipList, bool fullReset, double totalDisturbed)
        {
            foreach (ConstructionEquipment equip in equipList)
            {
                if (totalDisturbed > 0)
                {
                    switch (equip.OrderForDisplay)
                    {
                        case 3:
                            // Above 10 acres both the count and, on a full reset, the hours become
                            // 0.
                            if (totalDisturbed <= 10)
                                equip.EquipmentFromLanduse = 4;
                            else
                                equip.EquipmentFromLanduse = 0;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                if (totalDisturbed <= 10)
                                    equip.HoursPerDay = 6;
                                else
                                    equip.HoursPerDay = 0;
                            }
                            break;
                        case 18:
                            // The count is 1 at any positive acreage. Hours are 7 up to 10 acres
                            // and 8 above.
                            equip.EquipmentFromLanduse = 1;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                if (totalDisturbed <= 10)
                                    equip.HoursPerDay = 7;
                                else 
                                    equip.HoursPerDay = 8;
                            }
                            break;
                        case 19:
                            // Example: 2 acres give 1 unit for 8 hours, 10 acres give 2 units for
                            // 6 hours, and 30 acres give 2 units for 8 hours.
                            if (totalDisturbed <= 1)
                                equip.EquipmentFromLanduse = 0;
                            else if (totalDisturbed <= 3)
                                equip.EquipmentFromLanduse = 1;
                            else
                                equip.EquipmentFromLanduse = 2;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                if (totalDisturbed <= 3)
                                    equip.HoursPerDay = 8;
                                else if (totalDisturbed <= 25)
                                    equip.HoursPerDay = 6;
                                else
                                    equip.HoursPerDay = 8;
                            }
                            break;
                        case 23:
                            // Over 10 acres the count doubles to 2 while the hours fall from 7 to
                            // 6.
                            if (totalDisturbed <= 10)
                                equip.EquipmentFromLanduse = 1;
                            else
                                equip.EquipmentFromLanduse = 2;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                if (totalDisturbed <= 10)
                                    equip.HoursPerDay = 7;
                                else
                                    equip.HoursPerDay = 6;
                            }
                            break;
                        case 32:
                            // Appears only up to 5 acres, with 1 unit for 7 hours. Above 5 acres
                            // both count and hours are 0.
                            if (totalDisturbed <= 5)
                                equip.EquipmentFromLanduse = 1;
                            else
                                equip.EquipmentFromLanduse = 0;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                if (totalDisturbed <= 5)
                                    equip.HoursPerDay = 7;
                                else
                                    equip.HoursPerDay = 0;
                            }
                            break;
                        default:
                            equip.EquipmentFromLanduse = 0;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = 0;
                                equip.HoursPerDay = 8;
                            }
                            break;
                    }
                }
                else
                {
                    equip.EquipmentFromLanduse = 0;
                    if (fullReset && equip.ResetWithLanduse)
                    {
                        equip.EquipmentAmount = 0;
                        equip.HoursPerDay = 8;
                    }
                }
            }
        }
        /// <summary>
        /// Trenching rules read the class-wide _totalDisturbed.
        /// </summary>
        public void ResetTrenchingEquipFromLanduse(bool fullReset)
        {
            foreach (ConstructionPhaseTrenching tp in _trenchingPhases)
            {
                ProcessTrenchingEquip(tp.TrenchingEquip, fullReset);
            }
        }
        /// <summary>
        /// One 90-acre threshold splits every listed item into a lower and an upper count.
        /// </summary>
        private void ProcessTrenchingEquip(List<ConstructionEquipment> equipList, bool fullReset)
        {
            foreach (ConstructionEquipment equip in equipList)
            {
                if (_totalDisturbed > 0)
                {
                    switch (equip.OrderForDisplay)
                    {
                        case 16:
                            // 1 unit up to 90 acres and 2 above.
                            if (_totalDisturbed <= 90)
                                equip.EquipmentFromLanduse = 1;
                            else
                                equip.EquipmentFromLanduse = 2;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                equip.HoursPerDay = 8;
                            }
                            break;
                        case 9:
                            // 2 units up to 90 acres and 4 above.
                            if (_totalDisturbed <= 90)
                                equip.EquipmentFromLanduse = 2;
                            else
                                equip.EquipmentFromLanduse = 4;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                equip.HoursPerDay = 8;
                            }
                            break;
                        case 32:
                            // Counts follow the 90-acre split, but a full reset sets hours to 0 in
                            // both bands.
                            if (_totalDisturbed <= 90)
                                equip.EquipmentFromLanduse = 1;
                            else
                                equip.EquipmentFromLanduse = 2;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = equip.EquipmentFromLanduse;
                                equip.HoursPerDay = 0;
                            }
                            break;
                        default:
                            equip.EquipmentFromLanduse = 0;
                            if (fullReset && equip.ResetWithLanduse)
                            {
                                equip.EquipmentAmount = 0;
                                equip.HoursPerDay = 8;
                            }
                            break;
                    }
                }
                else
                {
                    equip.EquipmentFromLanduse = 0;
                    if (fullReset && equip.ResetWithLanduse)
                    {
                        equip.EquipmentAmount = 0;
                        equip.HoursPerDay = 8;
                    }
                }
            }
        }
        #endregion
        #region CalcEmission
        /// <summary>
        /// Clears the project's eight construction output lists and refills them. Returns false
        /// with LastError set when the calendar yields no years, a named list is used without named
        /// EMS data, trip data is missing, or SetUpEmfac fails. An ApplicationException thrown by
        /// ProcessTimeSlice is not caught here and reaches the caller.
        /// </summary>
        public bool CalcEmissions(Project openedProject)
        {
            // Clearing comes before any check, so a false return leaves these lists empty, or
            // partly filled when a later year fails.
            List<OutputConstructionItem> daily = openedProject.Output.ConstructionDaily;
            daily.Clear();
            List<OutputConstructionItem> mitDaily = openedProject.Output.ConstructionDailyMit;
            mitDaily.Clear();
            List<OutputConstructionItem> annual = openedProject.Output.ConstructionAnnual;
            annual.Clear();
            List<OutputConstructionItem> mitAnnual = openedProject.Output.ConstructionAnnualMit;
            mitAnnual.Clear();
            List<OutputConstructionItem> summaryDaily = openedProject.Output.ConstructionSummaryDaily;
            summaryDaily.Clear();
            List<OutputConstructionItem> summaryAnnual = openedProject.Output.ConstructionSummaryAnnual;
            summaryAnnual.Clear();
            List<OutputConstructionTextItem> desc = openedProject.Output.ConstructionDesc;
            desc.Clear();
            List<OutputConstructionTextItem> mitDesc = openedProject.Output.ConstructionMitDesc;
            mitDesc.Clear();
            float commercialLength = 0, workerLength = 0;
            int commercialSpeed = 0, workerSpeed = 0;
            string summerTemp;
            // CalcYears supplies the years to compute. An empty result ends the run before any
            // trip or factor data is read.
            List<int> yearList = _constCalendar.CalcYears();
            if (yearList.Count == 0)
            {
                _error = "Error calculating years";
                return false;
            }
            // Without named EMS data, any setting whose NamedEquipment is non-empty and not
            // "DefaultEquipList" stops the run.
            if (!openedProject.HasNamedEMS)
            {
                foreach (ConstructionPhaseSetting setting in _constPhaseSetting)
                {
                    if (setting.NamedEquipment.Length > 0)
                    {
                        if (setting.NamedEquipment != "DefaultEquipList")
                        {
                            _error = "Then EMS file for Named Equipment Lists is not in this database.  The construction values cannot be calculated.";
                            return false;
                        }
                    }
                }
            }
            // Trip rows are chosen by SortNum, 5 for worker and 0 for commercial. Lengths come
            // from the urban columns when UrbanRural is "U" and from the rural columns otherwise.
            OperationalTripChar workerTrip = openedProject.Operational.TripChar.Find(delegate(OperationalTripChar tc) { return tc.SortNum == 5; });
            OperationalTripChar commercialTrip = openedProject.Operational.TripChar.Find(delegate(OperationalTripChar tc) { return tc.SortNum == 0; });
            summerTemp = openedProject.Operational.Temperatures.AmbientSummer;
            // All three inputs must be present. Speeds are read from the same rows whatever
            // UrbanRural holds.
            if (workerTrip != null && commercialTrip != null && summerTemp != null)
            {
                if (openedProject.Operational.UrbanRural == "U")
                {
                    commercialLength = commercialTrip.LengthUrban;
                    workerLength = workerTrip.LengthUrban;
                }
                else
                {
                    commercialLength = commercialTrip.LengthRural;
                    workerLength = workerTrip.LengthRural;
                }
                commercialSpeed = commercialTrip.AvgSpeed;
                workerSpeed = workerTrip.AvgSpeed;
            }
            else
            {
                _error = "Operational values could not be read";
                return false;
            }
            bool showMit = false;
            int numOfMits = 1;
            // Any _settings key containing "Mit" whose value is 1 turns on a second, mitigated
            // pass. Without one, numOfMits stays 1 and the mitigated outputs stay empty.
            foreach (KeyValuePair<string, int> x in _settings)
            {
                if (x.Key.Contains("Mit") && x.Value == 1)
                {
                    showMit = true;
                    numOfMits = 2;
                    break;
                }
            }
            // The first calendar year is passed to every phase calculation.
            int startYear = yearList[0];
            foreach (int year in yearList)
            {
                // Per-phase results depend on the year and on that year's factors, so both
                // dictionaries start empty each year.
                _middleDict = new Dictionary<string,Dictionary<string,ConstructionEmission>>();
                _middleMitDict = new Dictionary<string,Dictionary<string,ConstructionEmission>>();
                // SetUpEmfac must run before the phase loops, because each phase's CalcEmission
                // reads _emissionDict.
                if (!SetUpEmfac(openedProject, year, commercialSpeed, workerSpeed, summerTemp))
                {
                    _error = "Error reading emfac file";
                    return false;
                }

                foreach (ConstructionPhaseDemo demo in _demoPhases)
                {
                    // Finds the setting whose type key is "ConstructionDemolition:" plus the phase
                    // key. Phases without one, or whose flag is not 1, are skipped. A setting
                    // without a flag makes the _settings indexer throw KeyNotFoundException.
                    ConstructionPhaseSetting setting = _constPhaseSetting.Find(delegate(ConstructionPhaseSetting p)
                        { return p.PhaseTypeKey == NavAction.ConstructionDemolition.ToString() + ":" + demo.PhaseKey; });
                    if (setting != null && _settings[setting.PhaseTypeKey] == 1)
                    {
                        // "Construction" is 12 characters, so Substring(12) keeps the rest.
                        // "ConstructionDemolition:K1" gives "ConstructionMitDemolition:K1", the
                        // key that AddPhase and RemovePhase build.
                        string mitTypeKey = "ConstructionMit" + setting.PhaseTypeKey.Substring(12);
                        Dictionary<string, ConstructionEmission>[] dicts = 
                            demo.CalcEmission(year, startYear, setting, openedProject.EquipmentEMS, openedProject.NamedEquipmentEMS, commercialLength, 
                            _emissionDict, ref desc, ref mitDesc, _settings[mitTypeKey]);
                        // dicts[0] is the unmitigated result. Dictionary.Add throws if two phases
                        // of the year share a type key.
                        _middleDict.Add(setting.PhaseTypeKey, dicts[0]);
                        if (showMit)
                        {
                            // A phase whose mitigation is off puts its unmitigated figures into
                            // the mitigated pass, so the mitigated totals still cover every
                            // enabled phase.
                            if (_settings[mitTypeKey] == 1)
                                _middleMitDict.Add(setting.PhaseTypeKey, dicts[1]);
                            else
                                _middleMitDict.Add(setting.PhaseTypeKey, dicts[0]);
                        }
                    }
                }
                
                // Fine grading follows the same pattern with the commercial trip length.
                foreach (ConstructionPhaseFineGrading grading in _fineGradingPhases)
                {
                    ConstructionPhaseSetting setting = _constPhaseSetting.Find(delegate(ConstructionPhaseSetting p)
                        { return p.PhaseTypeKey == NavAction.ConstructionFineSiteGrading.ToString() + ":" + grading.PhaseKey; });
                    if (setting != null && _settings[setting.PhaseTypeKey] == 1)
                    {
                        string mitTypeKey = "ConstructionMit" + setting.PhaseTypeKey.Substring(12);
                        Dictionary<string, ConstructionEmission>[] dicts =
                            grading.CalcEmission(year, startYear, setting, openedProject.EquipmentEMS, openedProject.NamedEquipmentEMS, commercialLength,
                            _emissionDict, ref desc, ref mitDesc, _settings[mitTypeKey]);
                        _middleDict.Add(setting.PhaseTypeKey, dicts[0]);
                        if (showMit)
                        {
                            if (_settings[mitTypeKey] == 1)
                                _middleMitDict.Add(setting.PhaseTypeKey, dicts[1]);
                            else
                                _middleMitDict.Add(setting.PhaseTypeKey, dicts[0]);
                        }
                    }
                }
                // Mass grading follows the same pattern.
                foreach (ConstructionPhaseMassGrading grading in _massGradingPhases)
                {
                    ConstructionPhaseSetting setting = _constPhaseSetting.Find(delegate(ConstructionPhaseSetting p)
                        { return p.PhaseTypeKey == NavAction.ConstructionMassSiteGrading.ToString() + ":" + grading.PhaseKey; });
                    if (setting != null && _settings[setting.PhaseTypeKey] == 1)
                    {
                        string mitTypeKey = "ConstructionMit" + setting.PhaseTypeKey.Substring(12);
                        Dictionary<string, ConstructionEmission>[] dicts =
                            grading.CalcEmission(year, startYear, setting, openedProject.EquipmentEMS, openedProject.NamedEquipmentEMS, commercialLength,
                            _emissionDict, ref desc, ref mitDesc, _settings[mitTypeKey]);
                        _middleDict.Add(setting.PhaseTypeKey, dicts[0]);
                        if (showMit)
                        {
                            if (_settings[mitTypeKey] == 1)
                                _middleMitDict.Add(setting.PhaseTypeKey, dicts[1]);
                            else
                                _middleMitDict.Add(setting.PhaseTypeKey, dicts[0]);
                        }
                    }
                }
                // Trenching follows the same pattern.
                foreach (ConstructionPhaseTrenching trench in _trenchingPhases)
                {
                    ConstructionPhaseSetting setting = _constPhaseSetting.Find(delegate(ConstructionPhaseSetting p)
                        { return p.PhaseTypeKey == NavAction.ConstructionTrenching.ToString() + ":" + trench.PhaseKey; });
                    if (setting != null && _settings[setting.PhaseTypeKey] == 1)
                    {
                        string mitTypeKey = "ConstructionMit" + setting.PhaseTypeKey.Substring(12);
                        Dictionary<string, ConstructionEmission>[] dicts =
                            trench.CalcEmission(year, startYear, setting, openedProject.EquipmentEMS, openedProject.NamedEquipmentEMS, commercialLength,
                            _emissionDict, ref desc, ref mitDesc, _settings[mitTypeKey]);
                        _middleDict.Add(setting.PhaseTypeKey, dicts[0]);
                        if (showMit)
                        {
                            if (_settings[mitTypeKey] == 1)
                                _middleMitDict.Add(setting.PhaseTypeKey, dicts[1]);
                            else
                                _middleMitDict.Add(setting.PhaseTypeKey, dicts[0]);
                        }
                    }
                }
                foreach (ConstructionPhaseAsphalt pave in _asphaltPhases)
                {
                    ConstructionPhaseSetting setting = _constPhaseSetting.Find(delegate(ConstructionPhaseSetting p)
                    { return p.PhaseTypeKey == NavAction.ConstructionAsphalt.ToString() + ":" + pave.PhaseKey; });
                    if (setting != null && _settings[setting.PhaseTypeKey] == 1)
                    {
                        string mitTypeKey = "ConstructionMit" + setting.PhaseTypeKey.Substring(12);
                        // Asphalt also takes the worker trip length, placed before the commercial
                        // one.
                        Dictionary<string, ConstructionEmission>[] dicts =
                            pave.CalcEmission(year, startYear, setting, openedProject.EquipmentEMS, openedProject.NamedEquipmentEMS, workerLength, commercialLength,
                            _emissionDict, ref desc, ref mitDesc, _settings[mitTypeKey]);
                        _middleDict.Add(setting.PhaseTypeKey, dicts[0]);
                        if (showMit)
                        {
                            if (_settings[mitTypeKey] == 1)
                                _middleMitDict.Add(setting.PhaseTypeKey, dicts[1]);
                            else
                                _middleMitDict.Add(setting.PhaseTypeKey, dicts[0]);
                        }
                    }
                }
                foreach (ConstructionPhaseConstruction build in _constructionPhases)
                {
                    ConstructionPhaseSetting setting = _constPhaseSetting.Find(delegate(ConstructionPhaseSetting p)
                    { return p.PhaseTypeKey == NavAction.ConstructionBldgConstruction.ToString() + ":" + build.PhaseKey; });
                    if (setting != null && _settings[setting.PhaseTypeKey] == 1)
                    {
                        string mitTypeKey = "ConstructionMit" + setting.PhaseTypeKey.Substring(12);

                        // The building phase takes both lengths in the reverse order, commercial
                        // first, and also the project.
                        Dictionary<string, ConstructionEmission>[] dicts =
                            build.CalcEmission(year, startYear, setting, openedProject.EquipmentEMS, openedProject.NamedEquipmentEMS, commercialLength,
                            workerLength, _emissionDict, openedProject, ref desc, ref mitDesc, _settings[mitTypeKey]);
                        _middleDict.Add(setting.PhaseTypeKey, dicts[0]);
                        if (showMit)
                        {
                            if (_settings[mitTypeKey] == 1)
                                _middleMitDict.Add(setting.PhaseTypeKey, dicts[1]);
                            else
                                _middleMitDict.Add(setting.PhaseTypeKey, dicts[0]);
                        }
                    }
                }
                foreach (ConstructionPhaseCoating paint in _coatingPhases)
                {
                    ConstructionPhaseSetting setting = _constPhaseSetting.Find(delegate(ConstructionPhaseSetting p)
                    { return p.PhaseTypeKey == NavAction.ConstructionCoating.ToString() + ":" + paint.PhaseKey; });
                    if (setting != null && _settings[setting.PhaseTypeKey] == 1)
                    {
                        string mitTypeKey = "ConstructionMit" + setting.PhaseTypeKey.Substring(12);
                        // Coating takes the project in place of the two equipment data sets.
                        Dictionary<string, ConstructionEmission>[] dicts =
                            paint.CalcEmission(year, startYear, setting, openedProject, commercialLength,
                            _emissionDict, ref desc, ref mitDesc, _settings[mitTypeKey]);
                        _middleDict.Add(setting.PhaseTypeKey, dicts[0]);
                        if (showMit)
                        {
                            if (_settings[mitTypeKey] == 1)
                                _middleMitDict.Add(setting.PhaseTypeKey, dicts[1]);
                            else
                                _middleMitDict.Add(setting.PhaseTypeKey, dicts[0]);
                        }
                    }
                }
                // yearCalDict maps day numbers of the year to the phase entries active on that
                // day. A null result skips output for the year in both passes.
                Dictionary<int, List<string>> yearCalDict = _constCalendar.GetDictForAGivenYear(year);
                // Pass 0 is unmitigated and pass 1 mitigated. Each pass starts its year sums,
                // maximum, lists and slice state afresh, so the passes do not mix.
                for (int mitLoop = 0; mitLoop < numOfMits; mitLoop++)
                {
                    if (yearCalDict != null)
                    {
                        _sumOfYear = new ConstructionEmission();
                        _yearList = new List<OutputConstructionItem>();
                        _yearDict = new Dictionary<string, Dictionary<string, ConstructionEmissionItem>>();
                        _maxOfTimeSlicesInAYear = new ConstructionEmission();
                        string currentKey = string.Empty;
                        string previousKey = string.Empty;
                        _prevList = new List<string>();
                        // "01/01/" parses to the first day of the year whether the culture reads
                        // month or day first.
                        DateTime jan1stOfCurrentYear = Convert.ToDateTime("01/01/" + year.ToString());
                        DateTime startDate = Convert.ToDateTime("01/01/" + year.ToString());
                        DateTime lastDate = Convert.ToDateTime("01/01/" + year.ToString());
                        _sumOfTimeSlice = new ConstructionEmission();
                        _timeSliceList = new List<OutputConstructionItem>();
                        _numberDaysInTimeSlice = 0;
                        _demoAvgDust = new Dictionary<string,OutputConstructionItem>();
                        foreach (KeyValuePair<int, List<string>> pair in yearCalDict)
                        {
                            List<string> correctedList = new List<string>();
                            // currentKey encodes which phases are active on this day. A day whose
                            // key equals the previous day's extends the current slice.
                            currentKey = CalcKeyFromList(pair.Value, ref correctedList);
                            // When the active set changes, the slice that just ended is processed
                            // with its first and last dates, and a new slice starts on this day.
                            // On the first day _prevList is still empty, so that call adds
                            // nothing.
                            if (currentKey != previousKey)
                            {
                                
                                ProcessTimeSlice(mitLoop, year, startDate, lastDate);
                                previousKey = currentKey;
                                _prevList = correctedList;
                                // Day numbers start at 1, so day n lies n − 1 days after the first
                                // of the year.
                                startDate = jan1stOfCurrentYear.AddDays(pair.Key - 1);
                                _numberDaysInTimeSlice = 0;
                            }
                            // Counts this day into the current slice. After a reset above, the new
                            // slice's first day is counted here, so its count starts at 1.
                            _numberDaysInTimeSlice++;
                            lastDate = jan1stOfCurrentYear.AddDays(pair.Key - 1);
                        }
                        // Flushes the final slice, since no key change closes it.
                        ProcessTimeSlice(mitLoop, year, startDate, lastDate);
                        if (mitLoop == 0) // unmitigated
                        {
                            // From the second year on, a blank row separates years in both
                            // summaries; the annual summary gets a shallow copy of it.
                            if (summaryDaily.Count > 0)
                            {
                                OutputConstructionItem itemBlank = new OutputConstructionItem();
                                summaryDaily.Add(itemBlank);
                                summaryAnnual.Add(itemBlank.ShallowCopy());
                            }
                            // Daily output runs first in each pass. It is the step that raises
                            // _maxInProject, which CheckDailyForOverall needs later.
                            PutYearListIntoDailyOut(ref daily, ref summaryDaily, mitLoop, year);
                            PutSumOfYearIntoAnnualOut(ref annual, ref summaryAnnual, mitLoop, year);
                        }
                        else
                        {
                            PutYearListIntoDailyOut(ref mitDaily, ref summaryDaily, mitLoop, year);
                            PutSumOfYearIntoAnnualOut(ref mitAnnual, ref summaryAnnual, mitLoop, year);
                            // The percent row needs both the "U" and "M" annual summary lines of
                            // this year, so it is added only after the mitigated annual line
                            // exists.
                            CalcPercentDiff(ref summaryAnnual, year);
                        }
                    }
                }
            }
            // Overall maxima are starred only after every year is done, because only then does
            // _maxInProject cover them all.
            CheckDailyForOverall(ref daily);
            if (mitDaily.Count > 0)
            {
                CheckDailyForOverall(ref mitDaily);
            }
            // Runs only on success. The early false returns leave the project's factor state as it
            // is.
            openedProject.ResetEmfac();
            return true;
        }
        /// <summary>
        /// Sums every phase active in the slice into phase totals and then into the slice total.
        /// mitLoop picks the unmitigated (0) or mitigated dictionary.
        /// </summary>
        private void ProcessTimeSlice(int mitLoop, int year, DateTime startDate, DateTime endDate)
        {
            // Works on the _prevList and _numberDaysInTimeSlice that CalcEmissions left for the
            // slice just ended. A slice whose phases produce no regular items leaves the year
            // totals untouched.
            _sumOfTimeSlice = new ConstructionEmission();
            _timeSliceList = new List<OutputConstructionItem>();
            foreach (string prev in _prevList)
            {
                // Each phase starts with a fresh sum and row list, so its Middle totals cover only
                // its own items.
                _sumOfPhase = new ConstructionEmission();
                _phaseList = new List<OutputConstructionItem>();
                Dictionary<string, ConstructionEmission> itemDict;
                bool found;
                if (mitLoop == 0) // unmitigated
                {
                    // prev is a "type:key" string, the same key under which CalcEmissions stored
                    // each phase's result.
                    found = _middleDict.TryGetValue(prev, out itemDict);
                }
                else
                {
                    found = _middleMitDict.TryGetValue(prev, out itemDict);
                }
                if (found)
                {
                    foreach (KeyValuePair<string, ConstructionEmission> item in itemDict)
                    {
                        OutputConstructionItem oci = CreateOutputItem(item.Key, item.Value, prev);
                        if (oci.InnerDesc != null)
                            _phaseList.Add(oci);
                        else
                        {
                            // Average-dust items are kept aside rather than listed or summed. Only
                            // the first one per phase type key is kept within a pass.
                            if (!_demoAvgDust.ContainsKey(prev))
                                _demoAvgDust.Add(prev, oci);
                        }
                    }
                }
                else
                {
                    // A phase listed by the calendar must have a result this year. A listed phase
                    // whose flag is off, or that has no phase object, has no entry and throws
                    // here, which ends CalcEmissions.
                    _error = "Could not find the emission for: " + prev;
                    throw (new ApplicationException(_error));
                }
                // A phase whose only item was the average dust adds nothing to the slice.
                if (_phaseList.Count > 0)
                    PutPhaseSumIntoListMoveToTimeSlice(prev, year);
            }
            // The slice moves to the year only if it has rows, so empty slices leave no row and do
            // not affect the maxima.
            if (_timeSliceList.Count > 0)
                PutTimeSliceSumIntoListMoveToYear(startDate, endDate);
        }
        /// <summary>
        /// Builds one output row from a result item and adds its values into _sumOfPhase. The
        /// exception is the average-dust item: its dust PM values are copied but not summed, and
        /// its InnerDesc stays unassigned, which is the mark ProcessTimeSlice checks for.
        /// </summary>
        private OutputConstructionItem CreateOutputItem(string itemDesc, ConstructionEmission itemE, string phaseTypeKey)
        {
            OutputConstructionItem outputItem = new OutputConstructionItem();
            // Matching is by substring, so any description containing "Demo Dust Avg Daily" takes
            // the second branch.
            if (!itemDesc.Contains("Demo Dust Avg Daily"))
            {
                outputItem.InnerDesc = itemDesc;
                double rog = itemE.ROG;
                outputItem.InnerROG = rog;
                _sumOfPhase.ROG += rog;
                double nox = itemE.NOX;
                outputItem.InnerNOX = nox;
                _sumOfPhase.NOX += nox;
                double co = itemE.CO;
                outputItem.InnerCO = co;
                _sumOfPhase.CO += co;
                double so2 = itemE.SO2;
                outputItem.InnerSO2 = so2;
                _sumOfPhase.SO2 += so2;
                double pm10 = itemE.PM10;
                outputItem.InnerPM10Total = pm10;
                _sumOfPhase.PM10 += pm10;
                double pm10Dust = itemE.PM10Dust;
                outputItem.InnerPM10Dust = pm10Dust;
                _sumOfPhase.PM10Dust += pm10Dust;
                double pm10Exhaust = itemE.PM10Exhaust;
                outputItem.InnerPM10Exhaust = pm10Exhaust;
                _sumOfPhase.PM10Exhaust += pm10Exhaust;
                double pm25 = itemE.PM25;
                outputItem.InnerPM25Total = pm25;
                _sumOfPhase.PM25 += pm25;
                double pm25Dust = itemE.PM25Dust;
                outputItem.InnerPM25Dust = pm25Dust;
                _sumOfPhase.PM25Dust += pm25Dust;
                double pm25Exhaust = itemE.PM25Exhaust;
                outputItem.InnerPM25Exhaust = pm25Exhaust;
                _sumOfPhase.PM25Exhaust += pm25Exhaust;
                double co2 = itemE.CO2;
                outputItem.InnerCO2 = co2;
                _sumOfPhase.CO2 += co2;
                // PhaseTypeKey is kept so the annual step can find this phase's average-dust item.
                outputItem.PhaseTypeKey = phaseTypeKey;
            }
            else
            {
                outputItem.InnerPM10Dust = itemE.PM10Dust;
                outputItem.InnerPM10Total = itemE.PM10;
                outputItem.InnerPM25Dust = itemE.PM25Dust;
                outputItem.InnerPM25Total = itemE.PM25;
                outputItem.PhaseTypeKey = phaseTypeKey;
            }
            return outputItem;
        }
        /// <summary>
        /// Adds the phase's daily sum into the slice sum, stamps the phase label and sums onto its
        /// rows, moves them to the slice list, and converts each row into annual tons in _yearDict.
        /// </summary>
        private void PutPhaseSumIntoListMoveToTimeSlice(string phaseTypeKey, int year)
        {
            _sumOfTimeSlice.ROG += _sumOfPhase.ROG;
            _sumOfTimeSlice.NOX += _sumOfPhase.NOX;
            _sumOfTimeSlice.CO += _sumOfPhase.CO;
            _sumOfTimeSlice.SO2 += _sumOfPhase.SO2;
            _sumOfTimeSlice.PM10 += _sumOfPhase.PM10;
            _sumOfTimeSlice.PM10Dust += _sumOfPhase.PM10Dust;
            _sumOfTimeSlice.PM10Exhaust += _sumOfPhase.PM10Exhaust;
            _sumOfTimeSlice.PM25 += _sumOfPhase.PM25;
            _sumOfTimeSlice.PM25Dust += _sumOfPhase.PM25Dust;
            _sumOfTimeSlice.PM25Exhaust += _sumOfPhase.PM25Exhaust;
            _sumOfTimeSlice.CO2 += _sumOfPhase.CO2;
            // Removing "Construction" turns "ConstructionBldgConstruction:k" into "Bldg:k", which
            // is shown as "Building". Fine and mass grading get their own names, and other types
            // keep the stripped name, such as "Trenching".
            string phaseName = phaseTypeKey.Replace("Construction", "");
            string[] keyParts = phaseName.Split(":".ToCharArray());
            if (keyParts[0] == "FineSiteGrading")
                phaseName = "Fine Grading";
            else if (keyParts[0] == "MassSiteGrading")
                phaseName = "Mass Grading";
            else if (keyParts[0] == "Bldg")
                phaseName = "Building";
            else
                phaseName = keyParts[0];
            // The part after the colon is read as two 8-character groups, each split 2 + 2 + 4 and
            // joined by slashes: "AABBCCCCDDEEFFFF" becomes "AA/BB/CCCC-DD/EE/FFFF". A shorter key
            // throws ArgumentOutOfRangeException.
            string startDate = keyParts[1].Substring(0, 2) + "/" + keyParts[1].Substring(2, 2) + "/" + keyParts[1].Substring(4, 4);
            string lastDate = keyParts[1].Substring(8, 2) + "/" + keyParts[1].Substring(10, 2) + "/" + keyParts[1].Substring(12, 4);
            string timeSliceText = phaseName + " " + startDate + "-" + lastDate;
            Dictionary<string, ConstructionEmissionItem> itemOfDesc = new Dictionary<string,ConstructionEmissionItem>();
            // An entry for this phase from an earlier slice is taken out, updated and re-added at
            // the end, so tons build up across the slices of one year and pass.
            if (_yearDict.ContainsKey(phaseTypeKey))
            {
                _yearDict.TryGetValue(phaseTypeKey, out itemOfDesc);
                _yearDict.Remove(phaseTypeKey);
            }
            foreach (OutputConstructionItem item in _phaseList)
            {
                item.MiddleDesc = timeSliceText;
                item.MiddleROG = _sumOfPhase.ROG;
                item.MiddleNOX = _sumOfPhase.NOX;
                item.MiddleCO = _sumOfPhase.CO;
                item.MiddleSO2 = _sumOfPhase.SO2;
                item.MiddlePM10Total = _sumOfPhase.PM10;
                item.MiddlePM10Dust = _sumOfPhase.PM10Dust;
                item.MiddlePM10Exhaust = _sumOfPhase.PM10Exhaust;
                item.MiddlePM25Total = _sumOfPhase.PM25;
                item.MiddlePM25Dust = _sumOfPhase.PM25Dust;
                item.MiddlePM25Exhaust = _sumOfPhase.PM25Exhaust;
                item.MiddleCO2 = _sumOfPhase.CO2;

                _timeSliceList.Add(item);
                ConstructionEmissionItem emission = new ConstructionEmissionItem();
                // The same take-out and re-add happens per item description, so one row per
                // description gathers all its slices.
                if (itemOfDesc.ContainsKey(item.InnerDesc))
                {
                    itemOfDesc.TryGetValue(item.InnerDesc, out emission);
                    itemOfDesc.Remove(item.InnerDesc);
                }
                emission.Year = year;
                emission.MiddleDesc = item.MiddleDesc;
                emission.InnerDesc = item.InnerDesc;
                // Daily pounds times the slice's days, divided by 2000 pounds per ton, gives tons:
                // 10 lbs/day over 20 days adds 10 × 20 / 2000 = 0.1. .Value throws on a null
                // field, and CreateOutputItem fills every Inner value for rows in _phaseList.
                emission.InnerCO += item.InnerCO.Value * _numberDaysInTimeSlice / 2000;
                emission.InnerCO2 += item.InnerCO2.Value * _numberDaysInTimeSlice / 2000;
                emission.InnerNOX += item.InnerNOX.Value * _numberDaysInTimeSlice / 2000;
                // For fugitive-dust rows the PM dust and PM total tons come from the phase's
                // average-dust item instead of the daily figures. Without that item these four
                // fields get nothing added.
                if (item.InnerDesc.Contains("Fugitive Dust"))
                {
                    OutputConstructionItem avgDust;
                    if (_demoAvgDust.TryGetValue(item.PhaseTypeKey, out avgDust))
                    {
                        if (avgDust.InnerPM10Dust.HasValue)
                            emission.InnerPM10Dust += avgDust.InnerPM10Dust.Value * _numberDaysInTimeSlice / 2000;
                        if (avgDust.InnerPM10Total.HasValue)
                            emission.InnerPM10Total += avgDust.InnerPM10Total.Value * _numberDaysInTimeSlice / 2000;
                        if (avgDust.InnerPM25Dust.HasValue)
                            emission.InnerPM25Dust += avgDust.InnerPM25Dust.Value * _numberDaysInTimeSlice / 2000;
                        if (avgDust.InnerPM25Total.HasValue)
                            emission.InnerPM25Total += avgDust.InnerPM25Total.Value * _numberDaysInTimeSlice / 2000;
                    }
                }
                else
                {
                    emission.InnerPM10Dust += item.InnerPM10Dust.Value * _numberDaysInTimeSlice / 2000;
                    emission.InnerPM10Total += item.InnerPM10Total.Value * _numberDaysInTimeSlice / 2000;
                    emission.InnerPM25Dust += item.InnerPM25Dust.Value * _numberDaysInTimeSlice / 2000;
                    emission.InnerPM25Total += item.InnerPM25Total.Value * _numberDaysInTimeSlice / 2000;
                }
                // Exhaust, ROG and SO2 always take the row's own daily values, whatever kind of
                // row it is.
                emission.InnerPM25Exhaust += item.InnerPM25Exhaust.Value * _numberDaysInTimeSlice / 2000;
                emission.InnerPM10Exhaust += item.InnerPM10Exhaust.Value * _numberDaysInTimeSlice / 2000;
                emission.InnerROG += item.InnerROG.Value * _numberDaysInTimeSlice / 2000;
                emission.InnerSO2 += item.InnerSO2.Value * _numberDaysInTimeSlice / 2000;
                // The Middle fields gather the whole phase's daily sum in tons, so every row of a
                // phase gets the same Middle increments in each slice it appears in.
                emission.MiddleCO += _sumOfPhase.CO * _numberDaysInTimeSlice / 2000;
                emission.MiddleCO2 += _sumOfPhase.CO2 * _numberDaysInTimeSlice / 2000;
                emission.MiddleNOX += _sumOfPhase.NOX * _numberDaysInTimeSlice / 2000;
                emission.MiddlePM10Dust += _sumOfPhase.PM10Dust * _numberDaysInTimeSlice / 2000;
                emission.MiddlePM10Exhaust += _sumOfPhase.PM10Exhaust * _numberDaysInTimeSlice / 2000;
                emission.MiddlePM10Total += _sumOfPhase.PM10 * _numberDaysInTimeSlice / 2000;
                emission.MiddlePM25Dust += _sumOfPhase.PM25Dust * _numberDaysInTimeSlice / 2000;
                emission.MiddlePM25Exhaust += _sumOfPhase.PM25Exhaust * _numberDaysInTimeSlice / 2000;
                emission.MiddlePM25Total += _sumOfPhase.PM25 * _numberDaysInTimeSlice / 2000;
                emission.MiddleROG += _sumOfPhase.ROG * _numberDaysInTimeSlice / 2000;
                emission.MiddleSO2 += _sumOfPhase.SO2 * _numberDaysInTimeSlice / 2000;
                itemOfDesc.Add(item.InnerDesc, emission);
            }
            _yearDict.Add(phaseTypeKey, itemOfDesc);
        }
        /// <summary>
        /// Adds the slice total into the year total, raises the per-pollutant year maximum, and
        /// stamps the slice label and totals onto every row before moving the rows to _yearList.
        /// </summary>
        private void PutTimeSliceSumIntoListMoveToYear(DateTime startDate, DateTime endDate)
        {
            _sumOfYear.ROG += _sumOfTimeSlice.ROG;
            _sumOfYear.NOX += _sumOfTimeSlice.NOX;
            _sumOfYear.CO += _sumOfTimeSlice.CO;
            _sumOfYear.SO2 += _sumOfTimeSlice.SO2;
            _sumOfYear.PM10 += _sumOfTimeSlice.PM10;
            _sumOfYear.PM10Dust += _sumOfTimeSlice.PM10Dust;
            _sumOfYear.PM10Exhaust += _sumOfTimeSlice.PM10Exhaust;
            _sumOfYear.PM25 += _sumOfTimeSlice.PM25;
            _sumOfYear.PM25Dust += _sumOfTimeSlice.PM25Dust;
            _sumOfYear.PM25Exhaust += _sumOfTimeSlice.PM25Exhaust;
            _sumOfYear.CO2 += _sumOfTimeSlice.CO2;
            #region find max
            // The maximum starts as a new ConstructionEmission each pass and is replaced only by a
            // strictly greater slice total, so on a tie the earlier slice's equal value stays.
            if (_sumOfTimeSlice.ROG > _maxOfTimeSlicesInAYear.ROG)
                _maxOfTimeSlicesInAYear.ROG = _sumOfTimeSlice.ROG;
            if (_sumOfTimeSlice.NOX > _maxOfTimeSlicesInAYear.NOX)
                _maxOfTimeSlicesInAYear.NOX = _sumOfTimeSlice.NOX;
            if (_sumOfTimeSlice.CO > _maxOfTimeSlicesInAYear.CO)
                _maxOfTimeSlicesInAYear.CO = _sumOfTimeSlice.CO;
            if (_sumOfTimeSlice.SO2 > _maxOfTimeSlicesInAYear.SO2)
                _maxOfTimeSlicesInAYear.SO2 = _sumOfTimeSlice.SO2;
            if (_sumOfTimeSlice.PM10 > _maxOfTimeSlicesInAYear.PM10)
                _maxOfTimeSlicesInAYear.PM10 = _sumOfTimeSlice.PM10;
            if (_sumOfTimeSlice.PM10Dust > _maxOfTimeSlicesInAYear.PM10Dust)
                _maxOfTimeSlicesInAYear.PM10Dust = _sumOfTimeSlice.PM10Dust;
            if (_sumOfTimeSlice.PM10Exhaust > _maxOfTimeSlicesInAYear.PM10Exhaust)
                _maxOfTimeSlicesInAYear.PM10Exhaust = _sumOfTimeSlice.PM10Exhaust;
            if (_sumOfTimeSlice.PM25 > _maxOfTimeSlicesInAYear.PM25)
                _maxOfTimeSlicesInAYear.PM25 = _sumOfTimeSlice.PM25;
            if (_sumOfTimeSlice.PM25Dust > _maxOfTimeSlicesInAYear.PM25Dust)
                _maxOfTimeSlicesInAYear.PM25Dust = _sumOfTimeSlice.PM25Dust;
            if (_sumOfTimeSlice.PM25Exhaust > _maxOfTimeSlicesInAYear.PM25Exhaust)
                _maxOfTimeSlicesInAYear.PM25Exhaust = _sumOfTimeSlice.PM25Exhaust;
            if (_sumOfTimeSlice.CO2 > _maxOfTimeSlicesInAYear.CO2)
                _maxOfTimeSlicesInAYear.CO2 = _sumOfTimeSlice.CO2;
            #endregion
            // ToShortDateString follows the current culture's date format, so the label can differ
            // between machines.
            string sliceDesc = "Time Slice " + startDate.ToShortDateString() + "-" + endDate.ToShortDateString()
                + " Active Days: " + _numberDaysInTimeSlice.ToString();
            // Every row of the slice carries the same Outer totals, which lets
            // PutYearListIntoDailyOut find the peak slice by comparing values.
            foreach (OutputConstructionItem item in _timeSliceList)
            {
                item.OuterDesc = sliceDesc;
                item.OuterROG = _sumOfTimeSlice.ROG;
                item.OuterNOX = _sumOfTimeSlice.NOX;
                item.OuterCO = _sumOfTimeSlice.CO;
                item.OuterSO2 = _sumOfTimeSlice.SO2;
                item.OuterPM10Total = _sumOfTimeSlice.PM10;
                item.OuterPM10Dust = _sumOfTimeSlice.PM10Dust;
                item.OuterPM10Exhaust = _sumOfTimeSlice.PM10Exhaust;
                item.OuterPM25Total = _sumOfTimeSlice.PM25;
                item.OuterPM25Dust = _sumOfTimeSlice.PM25Dust;
                item.OuterPM25Exhaust = _sumOfTimeSlice.PM25Exhaust;
                item.OuterCO2 = _sumOfTimeSlice.CO2;
                _yearList.Add(item);
            }
        }
        /// <summary>
        /// Writes the year's rows to the daily list, starring rows whose slice total equals the
        /// year's maximum, and adds a summary line that carries those maximum values.
        /// </summary>
        private void PutYearListIntoDailyOut(ref List<OutputConstructionItem> outDaily, ref List<OutputConstructionItem> outSummary, int mitLoop, int year)
        {
            OutputConstructionItem outSummaryLine = new OutputConstructionItem();
            outSummaryLine.Year = year;
            if (mitLoop == 0) // unmitigated
            {
                outSummaryLine.MiddleDesc = "U";
                outSummaryLine.OuterDesc = year.ToString() + " TOTALS (lbs/day unmitigated)";
            }
            else
            {
                outSummaryLine.OuterDesc = year.ToString() + " TOTALS (lbs/day mitigated)";
                outSummaryLine.MiddleDesc = "M";
            }
            foreach (OutputConstructionItem item in _yearList)
            {
                // Exact equality works because the maximum was copied from the same slice sum that
                // was stamped onto these rows, so every row of the peak slice gets a star. A
                // matching row also lifts _maxInProject when the year's maximum is larger.
                if (item.OuterROG == _maxOfTimeSlicesInAYear.ROG && item.OuterROG != null)
                {
                    item.IsMaxROG = "*";
                    outSummaryLine.OuterROG = item.OuterROG;
                    if (_maxOfTimeSlicesInAYear.ROG > _maxInProject.ROG)
                        _maxInProject.ROG = _maxOfTimeSlicesInAYear.ROG;
                }
                // The same test and update repeat for each remaining pollutant.
                if (item.OuterNOX == _maxOfTimeSlicesInAYear.NOX && item.OuterNOX != null)
                {
                    item.IsMaxNOX = "*";
                    outSummaryLine.OuterNOX = item.OuterNOX;
                    if (_maxOfTimeSlicesInAYear.NOX > _maxInProject.NOX)
                        _maxInProject.NOX = _maxOfTimeSlicesInAYear.NOX;
                }
                if (item.OuterCO == _maxOfTimeSlicesInAYear.CO && item.OuterCO != null)
                {
                    item.IsMaxCO = "*";
                    outSummaryLine.OuterCO = item.OuterCO;
                    if (_maxOfTimeSlicesInAYear.CO > _maxInProject.CO)
                        _maxInProject.CO = _maxOfTimeSlicesInAYear.CO;
                }
                if (item.OuterSO2 == _maxOfTimeSlicesInAYear.SO2 && item.OuterSO2 != null)
                {
                    item.IsMaxSO2 = "*";
                    outSummaryLine.OuterSO2 = item.OuterSO2;
                    if (_maxOfTimeSlicesInAYear.SO2 > _maxInProject.SO2)
                        _maxInProject.SO2 = _maxOfTimeSlicesInAYear.SO2;
                }
                if (item.OuterPM10Total == _maxOfTimeSlicesInAYear.PM10 && item.OuterPM10Total != null)
                {
                    item.IsMaxPM10 = "*";
                    outSummaryLine.OuterPM10Total = item.OuterPM10Total;
                    if (_maxOfTimeSlicesInAYear.PM10 > _maxInProject.PM10)
                        _maxInProject.PM10 = _maxOfTimeSlicesInAYear.PM10;
                }
                if (item.OuterPM10Dust == _maxOfTimeSlicesInAYear.PM10Dust && item.OuterPM10Dust != null)
                {
                    item.IsMaxPM10Dust = "*";
                    outSummaryLine.OuterPM10Dust = item.OuterPM10Dust;
                    if (_maxOfTimeSlicesInAYear.PM10Dust > _maxInProject.PM10Dust)
                        _maxInProject.PM10Dust = _maxOfTimeSlicesInAYear.PM10Dust;
                }
                if (item.OuterPM10Exhaust == _maxOfTimeSlicesInAYear.PM10Exhaust && item.OuterPM10Exhaust != null)
                {
                    item.IsMaxPM10Exhaust = "*";
                    outSummaryLine.OuterPM10Exhaust = item.OuterPM10Exhaust;
                    if (_maxOfTimeSlicesInAYear.PM10Exhaust > _maxInProject.PM10Exhaust)
                        _maxInProject.PM10Exhaust = _maxOfTimeSlicesInAYear.PM10Exhaust;
                }
                if (item.OuterPM25Total == _maxOfTimeSlicesInAYear.PM25 && item.OuterPM25Total != null)
                {
                    item.IsMaxPM25 = "*";
                    outSummaryLine.OuterPM25Total = item.OuterPM25Total;
                    if (_maxOfTimeSlicesInAYear.PM25 > _maxInProject.PM25)
                        _maxInProject.PM25 = _maxOfTimeSlicesInAYear.PM25;
                }
                if (item.OuterPM25Dust == _maxOfTimeSlicesInAYear.PM25Dust && item.OuterPM25Dust != null)
                {
                    item.IsMaxPM25Dust = "*";
                    outSummaryLine.OuterPM25Dust = item.OuterPM25Dust;
                    if (_maxOfTimeSlicesInAYear.PM25Dust > _maxInProject.PM25Dust)
                        _maxInProject.PM25Dust = _maxOfTimeSlicesInAYear.PM25Dust;
                }
                if (item.OuterPM25Exhaust == _maxOfTimeSlicesInAYear.PM25Exhaust && item.OuterPM25Exhaust != null)
                {
                    item.IsMaxPM25Exhaust = "*";
                    outSummaryLine.OuterPM25Exhaust = item.OuterPM25Exhaust;
                    if (_maxOfTimeSlicesInAYear.PM25Exhaust > _maxInProject.PM25Exhaust)
                        _maxInProject.PM25Exhaust = _maxOfTimeSlicesInAYear.PM25Exhaust;
                }
                if (item.OuterCO2 == _maxOfTimeSlicesInAYear.CO2 && item.OuterCO2 != null)
                {
                    item.IsMaxCO2 = "*";
                    outSummaryLine.OuterCO2 = item.OuterCO2;
                    if (_maxOfTimeSlicesInAYear.CO2 > _maxInProject.CO2)
                        _maxInProject.CO2 = _maxOfTimeSlicesInAYear.CO2;
                }
                outDaily.Add(item);
            }
            // A pollutant with no matching row leaves its summary field unassigned.
            outSummary.Add(outSummaryLine);
        }
        /// <summary>
        /// Turns _yearDict into annual rows. The year total is the sum of each phase's annual
        /// Middle tons, and it is written into every row's Outer fields. The first row written,
        /// relabelled, becomes the summary line.
        /// </summary>
        private void PutSumOfYearIntoAnnualOut(ref List<OutputConstructionItem> outAnnual, ref List<OutputConstructionItem> outSummary, int mitLoop, int year)
        {
            bool added = false;
            OutputConstructionItem annualSummaryLine = new OutputConstructionItem();
            ConstructionEmissionItem em = new ConstructionEmissionItem();
            foreach (KeyValuePair<string, Dictionary<string, ConstructionEmissionItem>> pair in _yearDict)
            {
                // Only the first row of each phase is read before break, because the rows of a
                // phase share the phase's Middle tons; reading them all would count the phase once
                // per row.
                foreach (KeyValuePair<string, ConstructionEmissionItem> pair2 in pair.Value)
                {
                    #region ready to process
                    // here add this year to those we already have
                    em.MiddleCO += pair2.Value.MiddleCO;
                    em.MiddleCO2 += pair2.Value.MiddleCO2;
                    em.MiddleNOX += pair2.Value.MiddleNOX;
                    em.MiddlePM10Dust += pair2.Value.MiddlePM10Dust;
                    em.MiddlePM10Exhaust += pair2.Value.MiddlePM10Exhaust;
                    em.MiddlePM10Total += pair2.Value.MiddlePM10Total;
                    em.MiddlePM25Dust += pair2.Value.MiddlePM25Dust;
                    em.MiddlePM25Exhaust += pair2.Value.MiddlePM25Exhaust;
                    em.MiddlePM25Total += pair2.Value.MiddlePM25Total;
                    em.MiddleROG += pair2.Value.MiddleROG;
                    em.MiddleSO2 += pair2.Value.MiddleSO2;
                    break;
                    #endregion
                }
            }
            // This second pass must follow the first, since em holds the full year only after
            // every phase has been added.
            foreach (KeyValuePair<string, Dictionary<string, ConstructionEmissionItem>> pair in _yearDict)
            {
                foreach (KeyValuePair<string, ConstructionEmissionItem> pair2 in pair.Value)
                {
                    #region ready to process
                    // put totals in here
                    pair2.Value.OuterDesc = pair2.Value.Year.ToString();
                    pair2.Value.OuterCO = em.MiddleCO;
                    pair2.Value.OuterCO2 = em.MiddleCO2;
                    pair2.Value.OuterNOX = em.MiddleNOX;
                    pair2.Value.OuterPM10Dust = em.MiddlePM10Dust;
                    pair2.Value.OuterPM10Exhaust = em.MiddlePM10Exhaust;
                    pair2.Value.OuterPM10Total = em.MiddlePM10Total;
                    pair2.Value.OuterPM25Dust = em.MiddlePM25Dust;
                    pair2.Value.OuterPM25Exhaust = em.MiddlePM25Exhaust;
                    pair2.Value.OuterPM25Total = em.MiddlePM25Total;
                    pair2.Value.OuterROG = em.MiddleROG;
                    pair2.Value.OuterSO2 = em.MiddleSO2;
                    // Each annual row is a new OutputConstructionItem holding copies of the
                    // accumulated values.
                    OutputConstructionItem outItem = new OutputConstructionItem();
                    outItem.InnerDesc = pair2.Value.InnerDesc;
                    outItem.MiddleDesc = pair2.Value.MiddleDesc;
                    outItem.OuterDesc = pair2.Value.OuterDesc;
                    outItem.InnerCO = pair2.Value.InnerCO;
                    outItem.InnerCO2 = pair2.Value.InnerCO2;
                    outItem.InnerNOX = pair2.Value.InnerNOX;
                    outItem.InnerPM10Dust = pair2.Value.InnerPM10Dust;
                    outItem.InnerPM10Exhaust = pair2.Value.InnerPM10Exhaust;
                    outItem.InnerPM10Total = pair2.Value.InnerPM10Total;
                    outItem.InnerPM25Dust = pair2.Value.InnerPM25Dust;
                    outItem.InnerPM25Exhaust = pair2.Value.InnerPM25Exhaust;
                    outItem.InnerPM25Total = pair2.Value.InnerPM25Total;
                    outItem.InnerROG = pair2.Value.InnerROG;
                    outItem.InnerSO2 = pair2.Value.InnerSO2;
                    outItem.MiddleCO = pair2.Value.MiddleCO;
                    outItem.MiddleCO2 = pair2.Value.MiddleCO2;
                    outItem.MiddleNOX = pair2.Value.MiddleNOX;
                    outItem.MiddlePM10Dust = pair2.Value.MiddlePM10Dust;
                    outItem.MiddlePM10Exhaust = pair2.Value.MiddlePM10Exhaust;
                    outItem.MiddlePM10Total = pair2.Value.MiddlePM10Total;
                    outItem.MiddlePM25Dust = pair2.Value.MiddlePM25Dust;
                    outItem.MiddlePM25Exhaust = pair2.Value.MiddlePM25Exhaust;
                    outItem.MiddlePM25Total = pair2.Value.MiddlePM25Total;
                    outItem.MiddleROG = pair2.Value.MiddleROG;
                    outItem.MiddleSO2 = pair2.Value.MiddleSO2;
                    outItem.OuterCO = pair2.Value.OuterCO;
                    outItem.OuterCO2 = pair2.Value.OuterCO2;
                    outItem.OuterNOX = pair2.Value.OuterNOX;
                    outItem.OuterPM10Dust = pair2.Value.OuterPM10Dust;
                    outItem.OuterPM10Exhaust = pair2.Value.OuterPM10Exhaust;
                    outItem.OuterPM10Total = pair2.Value.OuterPM10Total;
                    outItem.OuterPM25Dust = pair2.Value.OuterPM25Dust;
                    outItem.OuterPM25Exhaust = pair2.Value.OuterPM25Exhaust;
                    outItem.OuterPM25Total = pair2.Value.OuterPM25Total;
                    outItem.OuterROG = pair2.Value.OuterROG;
                    outItem.OuterSO2 = pair2.Value.OuterSO2;
                    outAnnual.Add(outItem);
                    if (!added)
                    {
                        // The summary line is a shallow copy of the first annual row. Besides the
                        // totals it keeps that row's Inner and Middle values and InnerDesc, while
                        // OuterDesc and MiddleDesc are replaced below. With an empty _yearDict it
                        // stays a blank row.
                        annualSummaryLine = outItem.ShallowCopy();
                        added = true;
                    }
                    #endregion
                }
            }
            // The Year and the "U" or "M" MiddleDesc set here are what CalcPercentDiff searches
            // for.
            annualSummaryLine.Year = year;
            if (mitLoop == 0) // unmitigated
            {
                annualSummaryLine.MiddleDesc = "U";
                annualSummaryLine.OuterDesc = year.ToString() + " TOTALS (tons/year unmitigated)";
            }
            else
            {
                annualSummaryLine.OuterDesc = year.ToString() + " TOTALS (tons/year mitigated)";
                annualSummaryLine.MiddleDesc = "M";
            }
            outSummary.Add(annualSummaryLine);
        }
        /// <summary>
        /// Appends a "Percent Reduction" row for the year that compares the mitigated ("M") and
        /// unmitigated ("U") annual summary lines as (1 − m / u) × 100; u = 10 and m = 7 give 30. A
        /// pollutant whose u is 0, negative or null stays unset. The row is appended even when a
        /// line is missing.
        /// </summary>
        private void CalcPercentDiff(ref List<OutputConstructionItem> outAnnual, int year)
        {
            OutputConstructionItem p, u, m;
            p = new OutputConstructionItem();
            p.OuterDesc = "Percent Reduction";
            // Find returns the first line with matching MiddleDesc and Year. In the list passed by
            // CalcEmissions, those are the annual summary lines.
            u = outAnnual.Find(delegate(OutputConstructionItem i)
                { return i.MiddleDesc == "U" && i.Year == year; });
            m = outAnnual.Find(delegate(OutputConstructionItem i)
                { return i.MiddleDesc == "M" && i.Year == year; });
            if (u != null && m != null)
            {
                if (u.OuterROG > 0)
                    p.OuterROG = (1 - (double)m.OuterROG / (double)u.OuterROG) * 100;
                if (u.OuterNOX > 0)
                    p.OuterNOX = (1 - (double)m.OuterNOX / (double)u.OuterNOX) * 100;
                if (u.OuterCO > 0)
                    p.OuterCO = (1 - (double)m.OuterCO / (double)u.OuterCO) * 100;
                if (u.OuterSO2 > 0)
                    p.OuterSO2 = (1 - (double)m.OuterSO2 / (double)u.OuterSO2) * 100;
                if (u.OuterCO2 > 0)
                    p.OuterCO2 = (1 - (double)m.OuterCO2 / (double)u.OuterCO2) * 100;
                if (u.OuterPM10Dust > 0)
                    p.OuterPM10Dust = (1 - (double)m.OuterPM10Dust / (double)u.OuterPM10Dust) * 100;
                if (u.OuterPM10Exhaust > 0)
                    p.OuterPM10Exhaust = (1 - (double)m.OuterPM10Exhaust / (double)u.OuterPM10Exhaust) * 100;
                if (u.OuterPM10Total > 0)
                    p.OuterPM10Total = (1 - (double)m.OuterPM10Total / (double)u.OuterPM10Total) * 100;
                if (u.OuterPM25Dust > 0)
                    p.OuterPM25Dust = (1 - (double)m.OuterPM25Dust / (double)u.OuterPM25Dust) * 100;
                if (u.OuterPM25Exhaust > 0)
                    p.OuterPM25Exhaust = (1 - (double)m.OuterPM25Exhaust / (double)u.OuterPM25Exhaust) * 100;
                if (u.OuterPM25Total > 0)
                    p.OuterPM25Total = (1 - (double)m.OuterPM25Total / (double)u.OuterPM25Total) * 100;
            }
            outAnnual.Add(p);
        }
        /// <summary>
        /// Stars the rows whose slice total equals the project-wide maximum. _maxInProject spans
        /// both passes, so a mitigated row is starred only when it equals that shared value.
        /// </summary>
        private void CheckDailyForOverall(ref List<OutputConstructionItem> outDaily)
        {
            foreach (OutputConstructionItem item in outDaily)
            {
                if (item.OuterROG == _maxInProject.ROG && item.OuterROG != null)
                {
                    item.IsOverallROG = "*";
                }
                if (item.OuterNOX == _maxInProject.NOX && item.OuterNOX != null)
                {
                    item.IsOverallNOX = "*";
                }
                if (item.OuterCO == _maxInProject.CO && item.OuterCO != null)
                {
                    item.IsOverallCO = "*";
                }
                if (item.OuterSO2 == _maxInProject.SO2 && item.OuterSO2 != null)
                {
                    item.IsOverallSO2 = "*";
                }
                if (item.OuterPM10Total == _maxInProject.PM10 && item.OuterPM10Total != null)
                {
                    item.IsOverallPM10 = "*";
                }
                if (item.OuterPM10Dust == _maxInProject.PM10Dust && item.OuterPM10Dust != null)
                {
                    item.IsOverallPM10Dust = "*";
                }
                if (item.OuterPM10Exhaust == _maxInProject.PM10Exhaust && item.OuterPM10Exhaust != null)
                {
                    item.IsOverallPM10Exhaust = "*";
                }
                if (item.OuterPM25Total == _maxInProject.PM25 && item.OuterPM25Total != null)
                {
                    item.IsOverallPM25 = "*";
                }
                if (item.OuterPM25Dust == _maxInProject.PM25Dust && item.OuterPM25Dust != null)
                {
                    item.IsOverallPM25Dust = "*";
                }
                if (item.OuterPM25Exhaust == _maxInProject.PM25Exhaust && item.OuterPM25Exhaust != null)
                {
                    item.IsOverallPM25Exhaust = "*";
                }
                if (item.OuterCO2 == _maxInProject.CO2 && item.OuterCO2 != null)
                {
                    item.IsOverallCO2 = "*";
                }

            }
        }
        /// <summary>
        /// Builds the slice key from each entry's first two colon-separated parts, joined with no
        /// separator, and fills correctedList with the "type:key" forms.
        /// ["ConstructionDemolition:K1:x", "ConstructionTrenching:K2"] gives
        /// "ConstructionDemolition:K1ConstructionTrenching:K2". An empty list gives "", and an
        /// entry without a colon throws. The same phases in another order give a different key.
        /// </summary>
        private string CalcKeyFromList(List<string> keyList, ref List<string> correctedList)
        {
            string key = string.Empty;
            foreach (string s in keyList)
            {
                string[] ss = s.Split(":".ToCharArray());
                key = key + ss[0] + ":" + ss[1];
                correctedList.Add(ss[0] + ":" + ss[1]);
            }
            return key;
        }
        /// <summary>
        /// Selects the summer factor set for the year, sums rows of its T1 and T2 tables into
        /// _emission and _emission2, and rebuilds _emissionDict from them. Returns false with
        /// LastError set when a pollutant name is unknown or no factors exist for the temperature.
        /// Rows of any other table are ignored.
        /// </summary>
        public bool SetUpEmfac(Project openedProject, int year, int commercialSpeed, int workerSpeed, string temp)
        {
            bool result = true;
            bool knownPollutant = true;
            string cutOutString, table;
            int column;
            int[] soakKeys = { 540, 60 };
            // A year up to the first bound uses its own value. A year inside a later five-year
            // band uses the band's upper bound. A year past the last band resets nothing and keeps
            // the factors already loaded.
            if (year <= 2020)
                openedProject.ResetSummerEmfac(year);
            else if (year > 2020 && year <= 2025)
                openedProject.ResetSummerEmfac(2025);
            else if (year > 2025 && year <= 2030)
                openedProject.ResetSummerEmfac(2030);
            else if (year > 2030 && year <= 2035)
                openedProject.ResetSummerEmfac(2035);
            else if (year > 2035 && year <= 2040)
                openedProject.ResetSummerEmfac(2040);
            // keys[x] names row x of both matrices and becomes its _emissionDict key, with "2"
            // appended for the T2 matrix.
            string[] keys = { "OnRoad", "Worker", "VendorRes", "VendorCom", "VendorInd" };
            // Factors are read only when the summer set is ready and has data for the ambient
            // summer temperature passed in.
            if (openedProject.EmfacSummerReady && openedProject.EmfacSummer.CheckEmfacTempAvailable(temp))
            {
                Dictionary<string, Dictionary<int, string>> itemDict = openedProject.EmfacSummer.GetIndividualEmfac(temp);
                // The matrices are zeroed here, only when fresh data is available, so sums from an
                // earlier year do not carry over.
                for (int x = 0; x < 5; x++)
                {
                    for (int y = 0; y < 11; y++)
                    {
                        _emission[x, y] = 0;
                        _emission2[x, y] = 0;
                    }
                }
                _emissionDict.Clear();
                foreach (KeyValuePair<string, Dictionary<int, string>> pair in itemDict)
                {
                    // Each itemDict key is "table:pollutant". Its value maps an integer lookup key
                    // to a comma-separated line of numbers; T1 is looked up by speed and T2 by the
                    // soakKeys values.
                    string[] split = pair.Key.Split(":".ToCharArray());
                    table = split[0];
                    Dictionary<int, string> list = pair.Value;
                    knownPollutant = true;
                    // Pollutant names map to matrix columns, and no name maps to columns 5, 9 or
                    // 10. An unknown name marks the result as failed, but the loop goes on with
                    // the remaining entries.
                    switch (split[1])
                    {
                        case "ROG":
                            column = 0;
                            break;
                        case "NOX":
                            column = 1;
                            break;
                        case "CO":
                            column = 2;
                            break;
                        case "CO2":
                            column = 6;
                            break;
                        case "SO2":
                            column = 3;
                            break;
                        case "PM10":
                            column = 4;
                            break;
                        case "PM10Tire":
                            column = 7;
                            break;
                        case "PM10Brake":
                            column = 8;
                            break;
                        default:
                            column = -1;
                            knownPollutant = false;
                            _error = "Emfac file is corrupt.";
                            result = false;
                            break;
                    }
                    if (knownPollutant)
                    {
                        switch(table)
                        {
                            case "T1":
                                // Column 5 is skipped here; it is filled only as a derived value
                                // below.
                                if (column < 5 || column >= 6)
                                {
                                    if (list.TryGetValue(commercialSpeed, out cutOutString))
                                    {
                                        string[] cutOutStringArray = cutOutString.Split(",".ToCharArray());
                                        // Row 0 takes field 23 of the commercial-speed line as it
                                        // is. Rows 2 to 4 take weighted blends of fields 7, 10 and
                                        // 23, with each row's weights adding up to 1. With the
                                        // fields at 1.0, 2.0 and 3.0, row 2 gets 0.42 + 0.36 +
                                        // 1.20 = 1.98.
                                        _emission[0, column] += Convert.ToDouble(cutOutStringArray[23]);
                                        _emission[2, column] += (0.42 * Convert.ToDouble(cutOutStringArray[7]) +
                                            0.18 * Convert.ToDouble(cutOutStringArray[10]) + 0.40 * Convert.ToDouble(cutOutStringArray[23]));
                                        _emission[3, column] += (0.46 * Convert.ToDouble(cutOutStringArray[7]) +
                                            0.17 * Convert.ToDouble(cutOutStringArray[10]) + 0.37 * Convert.ToDouble(cutOutStringArray[23]));
                                        _emission[4, column] += (0.35 * Convert.ToDouble(cutOutStringArray[7]) +
                                            0.20 * Convert.ToDouble(cutOutStringArray[10]) + 0.45 * Convert.ToDouble(cutOutStringArray[23]));
                                        // For the PM10 column, column 5 of each row also gathers
                                        // the same blend with each field scaled by 0.928 or 0.92.
                                        // Row 0's share is taken from its running column 4 total.
                                        if (column == 4)
                                        {
                                            _emission[0, column + 1] += _emission[0, column] * 0.92;
                                            _emission[2, column + 1] += 0.42 * Convert.ToDouble(cutOutStringArray[7]) * 0.928 +
                                            0.18 * Convert.ToDouble(cutOutStringArray[10]) * 0.928 + 0.40 * Convert.ToDouble(cutOutStringArray[23]) * 0.92;
                                            _emission[3, column + 1] += 0.46 * Convert.ToDouble(cutOutStringArray[7]) * 0.928 +
                                            0.17 * Convert.ToDouble(cutOutStringArray[10]) * 0.928 + 0.37 * Convert.ToDouble(cutOutStringArray[23]) * 0.92;
                                            _emission[4, column + 1] += 0.35 * Convert.ToDouble(cutOutStringArray[7]) * 0.928 +
                                            0.20 * Convert.ToDouble(cutOutStringArray[10]) * 0.928 + 0.45 * Convert.ToDouble(cutOutStringArray[23]) * 0.92;
                                        }
                                    }
                                    // A speed missing from the line map adds nothing for that row,
                                    // with no error.
                                    if (list.TryGetValue(workerSpeed, out cutOutString))
                                    {
                                        string[] cutOutStringArray = cutOutString.Split(",".ToCharArray());
                                        // Row 1 is the plain average of fields 1 and 4 of the
                                        // worker-speed line. For PM10, its column 5 adds 0.928
                                        // times its running column 4 total.
                                        _emission[1, column] += (0.50 * Convert.ToDouble(cutOutStringArray[1]) +
                                            0.50 * Convert.ToDouble(cutOutStringArray[4]));
                                        if (column == 4)
                                            _emission[1, column + 1] += _emission[1, column] * 0.928;
                                    }
                                }
                                break;
                            case "T2":
                                if (column < 5 || column >= 6)
                                {
                                    // The T2 matrix looks up fixed keys from soakKeys rather
                                    // than the project speeds.
                                    if (list.TryGetValue(soakKeys[1], out cutOutString))
                                    {
                                        string[] cutOutStringArray = cutOutString.Split(",".ToCharArray());
                                        // T2 fills rows 2 to 4 with the same blends, taken from
                                        // the soakKeys[1] line. Row 0 of _emission2 gets nothing
                                        // from T2.
                                        _emission2[2, column] += (0.42 * Convert.ToDouble(cutOutStringArray[7]) +
                                            0.18 * Convert.ToDouble(cutOutStringArray[10]) + 0.40 * Convert.ToDouble(cutOutStringArray[23]));
                                        _emission2[3, column] += (0.46 * Convert.ToDouble(cutOutStringArray[7]) +
                                            0.17 * Convert.ToDouble(cutOutStringArray[10]) + 0.37 * Convert.ToDouble(cutOutStringArray[23]));
                                        _emission2[4, column] += (0.35 * Convert.ToDouble(cutOutStringArray[7]) +
                                            0.20 * Convert.ToDouble(cutOutStringArray[10]) + 0.45 * Convert.ToDouble(cutOutStringArray[23]));
                                    }
                                    if (list.TryGetValue(soakKeys[0], out cutOutString))
                                    {
                                        string[] cutOutStringArray = cutOutString.Split(",".ToCharArray());
                                        // Row 1 of _emission2 is the same average of fields 1 and
                                        // 4, taken from the soakKeys[0] line.
                                        _emission2[1, column] += (0.50 * Convert.ToDouble(cutOutStringArray[1]) +
                                            0.50 * Convert.ToDouble(cutOutStringArray[4]));
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            else
            {
                result = false;
                _error = "Could not get correct values from Operational";
            }
            // Columns 9 and 10 are derived as 0.25 × column 7 and 0.429 × column 8. With column 7
            // = 0.4 and column 8 = 0.7, PM10Dust is 1.1 and PM25Dust is 0.1 + 0.3003 = 0.4003; the
            // PM10 and PM25 totals then add exhaust columns 4 and 5.
            for (int x = 0; x < 5; x++)
            {
                _emission[x, 9] = _emission[x, 7] * .25;
                _emission[x, 10] = _emission[x, 8] * .429;
                ConstructionEmission em = new ConstructionEmission();
                em.ROG = _emission[x, 0];
                em.NOX = _emission[x, 1];
                em.CO = _emission[x, 2];
                em.SO2 = _emission[x, 3];
                em.PM10Exhaust = _emission[x, 4];
                em.PM25Exhaust = _emission[x, 5];
                em.CO2 = _emission[x, 6];
                em.PM10Dust = _emission[x, 7] + _emission[x, 8];
                em.PM25Dust = _emission[x, 9] + _emission[x, 10];
                em.PM10 = em.PM10Dust + em.PM10Exhaust;
                em.PM25 = em.PM25Dust + em.PM25Exhaust;
                _emissionDict.Add(keys[x], em);
                em = new ConstructionEmission();
                em.ROG = _emission2[x, 0];
                em.NOX = _emission2[x, 1];
                em.CO = _emission2[x, 2];
                em.SO2 = _emission2[x, 3];
                em.PM10Exhaust = _emission2[x, 4];
                em.PM25Exhaust = _emission2[x, 5];
                em.CO2 = _emission2[x, 6];
                em.PM10Dust = _emission2[x, 7] + _emission2[x, 8];
                em.PM25Dust = _emission2[x, 9] + _emission2[x, 10];
                em.PM10 = em.PM10Dust + em.PM10Exhaust;
                em.PM25 = em.PM25Dust + em.PM25Exhaust;
                // The T2 entry is stored under the row key plus "2", for example "Worker2".
                _emissionDict.Add(keys[x] + "2", em);
            }

            return result;
        }
        #endregion
        #region Xml Serialization
        /// <summary>
        /// The class's XmlSchemaProvider attribute names GetConstructionSchema, which supplies the
        /// schema in place of this method.
        /// </summary>
        XmlSchema IXmlSerializable.GetSchema()
        {
            throw new NotImplementedException("GetSchema is not implemented inside XmlSerialization");
        }
        /// <summary>
        /// Reads the sections in a fixed order: settings, phases, named equipment lists, default
        /// mitigations, mitigation drop-downs, calendar. Each is optional but is recognised only in
        /// that order. Any exception is replaced by InvalidDataException, so the original message
        /// is not passed on.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            try
            {
                // Steps inside ConstructionRoot. The matching ReadEndElement is the last read
                // below.
                reader.ReadStartElement();
                if (reader.IsStartElement("SettingCollection", _tns))
                {
                    reader.ReadStartElement();
                    // Process the sub beans Because the collections inside the sub beans will return a data type
                    // mismatch until the sub beans are processed
                    if (reader.IsStartElement("Setting"))
                    {
                        while (reader.IsStartElement("Setting", _tns))
                        {
                            // The id and key attributes are joined as "id:key", the form _settings
                            // uses. A duplicate pair throws from Dictionary.Add and fails the
                            // whole read.
                            string id = reader.GetAttribute("id");
                            string key = reader.GetAttribute("key");
                            // ReadElementContentAsInt also moves past the element, which advances
                            // the loop to the next Setting.
                            int val = reader.ReadElementContentAsInt("Setting", _tns);
                            _settings.Add(id + ":" + key, val);
                        }
                        reader.ReadEndElement();
                    }
                }
                if (reader.IsStartElement("ConstructionPhaseCollection"))
                {
                    reader.ReadStartElement();
                    if (reader.IsStartElement("Phase"))
                    {
                        // Each Phase holds a ConstructionPhaseSetting followed by PhaseData. The
                        // setting must come first, because its PhaseType decides which phase class
                        // reads the PhaseData.
                        while (reader.IsStartElement("Phase", _tns))
                        {
                            // An empty Phase element is stepped over and adds nothing.
                            if (reader.IsEmptyElement)
                            {
                                reader.ReadStartElement();
                            }
                            else
                            {
                                reader.ReadStartElement();
                                ConstructionPhaseSetting setting = new ConstructionPhaseSetting();
                                if (reader.IsStartElement("ConstructionPhaseSetting"))
                                {
                                    // An empty ConstructionPhaseSetting adds no setting to the
                                    // list.
                                    if (reader.IsEmptyElement)
                                    {
                                        reader.ReadStartElement();
                                    }
                                    else
                                    {
                                        ((IXmlSerializable)setting).ReadXml(reader);
                                        _constPhaseSetting.Add(setting);
                                    }
                                }
                                if (reader.IsStartElement("PhaseData"))
                                {
                                    // An empty PhaseData, which WriteXml writes when no phase
                                    // object matched a setting, is stepped over.
                                    if (reader.IsEmptyElement)
                                    {
                                        reader.ReadStartElement();
                                    }
                                    else
                                    {
                                        if (setting.PhaseType == NavAction.ConstructionAsphalt.ToString())
                                        {
                                            ConstructionPhaseAsphalt ap = new ConstructionPhaseAsphalt();
                                            ((IXmlSerializable)ap).ReadXml(reader);
                                            // The phase object takes the setting's PhaseKey, which
                                            // links the two from here on, and is hooked only after
                                            // its own data has been read.
                                            ap.PhaseKey = setting.PhaseKey;
                                            ap.HookEquipAndMit();
                                            _asphaltPhases.Add(ap);
                                        }
                                        else if (setting.PhaseType == NavAction.ConstructionBldgConstruction.ToString())
                                        {
                                            ConstructionPhaseConstruction cp = new ConstructionPhaseConstruction();
                                            ((IXmlSerializable)cp).ReadXml(reader);
                                            cp.PhaseKey = setting.PhaseKey;
                                            cp.HookEquipAndMit();
                                            _constructionPhases.Add(cp);
                                        }
                                        else if (setting.PhaseType == NavAction.ConstructionCoating.ToString())
                                        {
                                            ConstructionPhaseCoating cp = new ConstructionPhaseCoating();
                                            ((IXmlSerializable)cp).ReadXml(reader);
                                            cp.PhaseKey = setting.PhaseKey;
                                            _coatingPhases.Add(cp);
                                        }
                                        else if (setting.PhaseType == NavAction.ConstructionDemolition.ToString())
                                        {
                                            ConstructionPhaseDemo dp = new ConstructionPhaseDemo();
                                            ((IXmlSerializable)dp).ReadXml(reader);
                                            dp.PhaseKey = setting.PhaseKey;
                                            dp.HookEquipAndMit();
                                            _demoPhases.Add(dp);
                                        }
                                        else if (setting.PhaseType == NavAction.ConstructionFineSiteGrading.ToString())
                                        {
                                            ConstructionPhaseFineGrading fg = new ConstructionPhaseFineGrading();
                                            ((IXmlSerializable)fg).ReadXml(reader);
                                            fg.PhaseKey = setting.PhaseKey;
                                            fg.HookEquipAndMit();
                                            // Soil days are recomputed from the key and the work
                                            // days per week rather than trusted from the file.
                                            fg.SiteSoil.NumberDays = Convert.ToInt32(DateCalc.CalcNumDaysFromKey(setting.PhaseKey,
                                                setting.WorkDaysPerWeek));
                                            _fineGradingPhases.Add(fg);
                                        }
                                        else if (setting.PhaseType == NavAction.ConstructionMassSiteGrading.ToString())
                                        {
                                            ConstructionPhaseMassGrading mg = new ConstructionPhaseMassGrading();
                                            ((IXmlSerializable)mg).ReadXml(reader);
                                            mg.PhaseKey = setting.PhaseKey;
                                            mg.HookEquipAndMit();
                                            mg.SiteSoil.NumberDays = Convert.ToInt32(DateCalc.CalcNumDaysFromKey(setting.PhaseKey,
                                                setting.WorkDaysPerWeek));
                                            _massGradingPhases.Add(mg);
                                        }
                                        else if (setting.PhaseType == NavAction.ConstructionTrenching.ToString())
                                        {
                                            ConstructionPhaseTrenching tp = new ConstructionPhaseTrenching();
                                            ((IXmlSerializable)tp).ReadXml(reader);
                                            tp.PhaseKey = setting.PhaseKey;
                                            tp.HookEquipAndMit();
                                            _trenchingPhases.Add(tp);
                                        }

                                    }
                                }
                                // Closes this Phase before the loop checks for the next one.
                                reader.ReadEndElement();
                            }
                        }
                        reader.ReadEndElement();
                        // After loading, the settings are sorted by StartDate, matching the order
                        // ProcessTempPhases keeps.
                        _constPhaseSetting.Sort(delegate(ConstructionPhaseSetting s1, ConstructionPhaseSetting s2)
                            { return s1.StartDate.CompareTo(s2.StartDate); });
                    }
                }
                if (reader.IsStartElement("NamedEquipListCollection", _tns))
                {
                    // An empty collection adds no lists, so InitPhases would then find no
                    // "DefaultEquipment".
                    if (reader.IsEmptyElement)
                    {
                        reader.ReadStartElement();
                    }
                    else
                    {
                        reader.ReadStartElement();
                        if (reader.IsStartElement("NamedEquipList"))
                        {
                            while (reader.IsStartElement("NamedEquipList", _tns))
                            {
                                // Each NamedEquipList id becomes a key of _namedEquipLists. A
                                // repeated id throws and the whole read fails.
                                string id = reader.GetAttribute("id");
                                List<ConstructionEquipment> eList = new List<ConstructionEquipment>();
                                reader.ReadStartElement();
                                if (reader.IsStartElement("NamedEquip"))
                                {
                                    while (reader.IsStartElement("NamedEquip", _tns))
                                    {
                                        ConstructionEquipment equip = new ConstructionEquipment();
                                        ((IXmlSerializable)equip).ReadXml(reader);
                                        eList.Add(equip);
                                    }
                                    reader.ReadEndElement();
                                }
                                _namedEquipLists.Add(id, eList);
                            }
                            reader.ReadEndElement();
                        }
                    }
                }
                if (reader.IsStartElement("DefaultEquipMitigationCollection", _tns))
                {
                    reader.ReadStartElement();
                    if (reader.IsStartElement("EquipmentMitigation"))
                    {
                        // Default mitigations are added to every phase read earlier in this call.
                        // This works only because the phase section comes before this one.
                        while (reader.IsStartElement("EquipmentMitigation", _tns))
                        {
                            ConstructionMitigation eMit = new ConstructionMitigation();
                            ((IXmlSerializable)eMit).ReadXml(reader);
                            _defaultEquipMit.Add(eMit);
                            foreach (ConstructionPhaseFineGrading g in _fineGradingPhases)
                            {
                                g.DefaultEquipmentMit.Add(eMit);
                            }
                            foreach (ConstructionPhaseDemo d in _demoPhases)
                            {
                                d.DefaultEquipmentMit.Add(eMit);
                            }
                            foreach (ConstructionPhaseAsphalt a in _asphaltPhases)
                            {
                                a.DefaultEquipmentMit.Add(eMit);
                            }
                            foreach (ConstructionPhaseConstruction c in _constructionPhases)
                            {
                                c.DefaultEquipmentMit.Add(eMit);
                            }
                            foreach (ConstructionPhaseMassGrading m in _massGradingPhases)
                            {
                                m.DefaultEquipmentMit.Add(eMit);
                            }
                            foreach (ConstructionPhaseTrenching t in _trenchingPhases)
                            {
                                t.DefaultEquipmentMit.Add(eMit);
                            }
                        }
                        reader.ReadEndElement();
                    }
                }
                if (reader.IsStartElement("MitigationDropDownCollection", _tns))
                {
                    reader.ReadStartElement();
                    if (reader.IsStartElement("MitigationDropDown"))
                    {
                        // Drop-down entries are only collected here; nothing in this class reads
                        // them.
                        while (reader.IsStartElement("MitigationDropDown", _tns))
                        {
                            ConstructionMitMeasureDropDown mDD = new ConstructionMitMeasureDropDown();
                            ((IXmlSerializable)mDD).ReadXml(reader);
                            _mitDropDown.Add(mDD);
                        }
                        reader.ReadEndElement();
                    }
                }
                // The calendar reads its own collection element, so no ReadStartElement is issued
                // here.
                if (reader.IsStartElement("ConstructionCalendarCollection", _tns))
                {
                    ((IXmlSerializable)_constCalendar).ReadXml(reader);
                }
                // Closes ConstructionRoot.
                reader.ReadEndElement();
            }
            catch
            {
                throw new InvalidDataException("The Construction portion of the data file is corrupt.");
            }
        }
        /// <summary>
        /// Writes the same sections in the order ReadXml expects. Each setting's PhaseData holds
        /// its matching phase object, or stays empty when no phase shares its type and key.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("SettingCollection");
            foreach (KeyValuePair<string, int> pair in _settings)
            {
                // The stored key is split back into the id and key attributes at its colon.
                string[] t = pair.Key.Split(":".ToCharArray());
                writer.WriteStartElement("Setting", _tns);
                writer.WriteAttributeString("id", t[0]);
                writer.WriteAttributeString("key", t[1]);
                writer.WriteValue(pair.Value.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("ConstructionPhaseCollection");
            foreach (ConstructionPhaseSetting phase in _constPhaseSetting)
            {
                // The element names written here match the names ReadXml checks for.
                writer.WriteStartElement("Phase");
                writer.WriteStartElement("ConstructionPhaseSetting");
                ((IXmlSerializable)phase).WriteXml(writer);
                writer.WriteEndElement();
                writer.WriteStartElement("PhaseData");
                // The phase object is found by PhaseKey within the list for the setting's
                // PhaseType.
                string pKey = phase.PhaseKey;
                if (phase.PhaseType == NavAction.ConstructionAsphalt.ToString())
                {
                    ConstructionPhaseAsphalt ap = _asphaltPhases.Find(delegate(ConstructionPhaseAsphalt p)
                        { return p.PhaseKey == pKey; });
                    if (ap != null)
                        ((IXmlSerializable)ap).WriteXml(writer);
                }
                else if (phase.PhaseType == NavAction.ConstructionBldgConstruction.ToString())
                {
                    ConstructionPhaseConstruction cp = _constructionPhases.Find(delegate(ConstructionPhaseConstruction p)
                        { return p.PhaseKey == pKey; });
                    if (cp != null)
                        ((IXmlSerializable)cp).WriteXml(writer);
                }
                else if (phase.PhaseType == NavAction.ConstructionCoating.ToString())
                {
                    ConstructionPhaseCoating cp = _coatingPhases.Find(delegate(ConstructionPhaseCoating p)
                        { return p.PhaseKey == pKey; });
                    if (cp != null)
                        ((IXmlSerializable)cp).WriteXml(writer);
                }
                else if (phase.PhaseType == NavAction.ConstructionDemolition.ToString())
                {
                    ConstructionPhaseDemo dp = _demoPhases.Find(delegate(ConstructionPhaseDemo p)
                        { return p.PhaseKey == pKey; });
                    if (dp != null)
                        ((IXmlSerializable)dp).WriteXml(writer);
                }
                else if (phase.PhaseType == NavAction.ConstructionFineSiteGrading.ToString())
                {
                    ConstructionPhaseFineGrading fg = _fineGradingPhases.Find(delegate(ConstructionPhaseFineGrading p)
                        { return p.PhaseKey == pKey; });
                    if (fg != null)
                        ((IXmlSerializable)fg).WriteXml(writer);
                }
                else if (phase.PhaseType == NavAction.ConstructionMassSiteGrading.ToString())
                {
                    ConstructionPhaseMassGrading mg = _massGradingPhases.Find(delegate(ConstructionPhaseMassGrading p)
                        { return p.PhaseKey == pKey; });
                    if (mg != null)
                        ((IXmlSerializable)mg).WriteXml(writer);
                }
                else if (phase.PhaseType == NavAction.ConstructionTrenching.ToString())
                {
                    ConstructionPhaseTrenching tp = _trenchingPhases.Find(delegate(ConstructionPhaseTrenching p)
                        { return p.PhaseKey == pKey; });
                    if (tp != null)
                        ((IXmlSerializable)tp).WriteXml(writer);
                }
                // The first call closes PhaseData and the second closes Phase.
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("NamedEquipListCollection");
            foreach (KeyValuePair<string, List<ConstructionEquipment>> pair in _namedEquipLists)
            {
                // Each named list is written under its dictionary key as the id attribute, the
                // form ReadXml turns back into a key.
                writer.WriteStartElement("NamedEquipList", _tns);
                writer.WriteAttributeString("id", pair.Key);
                foreach(ConstructionEquipment eqp in pair.Value)
                {
                    writer.WriteStartElement("NamedEquip");
                    ((IXmlSerializable)eqp).WriteXml(writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("DefaultEquipMitigationCollection");
            foreach (ConstructionMitigation mit in _defaultEquipMit)
            {
                writer.WriteStartElement("EquipmentMitigation");
                ((IXmlSerializable)mit).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("MitigationDropDownCollection");
            foreach (ConstructionMitMeasureDropDown mm in _mitDropDown)
            {
                writer.WriteStartElement("MitigationDropDown");
                ((IXmlSerializable)mm).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("ConstructionCalendarCollection");
            ((IXmlSerializable)_constCalendar).WriteXml(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates an XML schema Type object that corresponds to the data type.
        /// </summary>
        public static XmlSchema Schema
        {
            // Builds a schema whose ConstructionRoot element has type ConstructionType, a sequence
            // declaring a single Setting element of type SingleBitType.
            get
            {
                const string TargetNamespace = "http://urbemis.com/schemas/urbemis9";

                // create the schema
                XmlSchema s1 = new XmlSchema();
                s1.TargetNamespace = TargetNamespace;
                // Qualified form makes locally declared elements belong to the target namespace.
                s1.ElementFormDefault = XmlSchemaForm.Qualified;


                // create the root element
                XmlSchemaElement ar = new XmlSchemaElement();
                ar.Name = "ConstructionRoot";
                ar.SchemaTypeName = new XmlQualifiedName("ConstructionType", TargetNamespace);
                s1.Items.Add(ar);


                // create a complextype element
                XmlSchemaComplexType ct1 = new XmlSchemaComplexType();
                ct1.Name = "ConstructionType";
                s1.Items.Add(ct1);


                // create a sequence collection.
                XmlSchemaSequence sq1 = new XmlSchemaSequence();
                ct1.Particle = sq1;
                XmlSchemaElement sb1 = new XmlSchemaElement();
                sb1.Name = "Setting";
                sb1.SchemaTypeName = new XmlQualifiedName("SingleBitType", TargetNamespace);
                sq1.Items.Add(sb1);

                return s1;
            }
        }
        /// <summary>
        /// Callback to the Schema
        /// </summary>
        public static XmlSchemaComplexType GetConstructionSchema(XmlSchemaSet xs)
        {
            // Adds the schema to the serializer's set and returns ConstructionType, looked up by
            // its qualified name in that schema.
            XmlSchema schema = Schema;
            xs.Add(schema);
            return (XmlSchemaComplexType)schema.SchemaTypes[new XmlQualifiedName("ConstructionType", "http://urbemis.com/schemas/urbemis9")];
        }
        #endregion


    }
}
