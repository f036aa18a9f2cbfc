/*
 * Keeps at most one loaded project and a separately read copy of the data folder's default file,
 * and offers file, module and calculation operations on them. Each public operation clears
 * LastError, and most refuse when no project is loaded. Failures are caught and reported as false,
 * with the reason left in LastError. Project files are read through XmlSerializer, which drives
 * Project's ReadXml. After a read, the data folder is set, factor tables are loaded and land-use
 * totals computed before the project becomes current. Area and vehicle calculations receive the
 * default copy as a second argument, while construction first rebuilds its work-day calendar.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Urbemis.BizEntities;
using Urbemis.Constants;

namespace Urbemis.Services
{
    /// <summary>
    /// Opens, creates, saves and closes one project at a time and runs its calculations. Every call
    /// reports success as a bool; on false, LastError says why.
    /// </summary>
    public class ProjectServiceAgent : IProjectServiceAgent
    {
        /// <summary>
        /// Both are null when the status is NoProject. _defaultProject comes from its own read of
        /// the default file, so edits to the loaded project never reach it.
        /// </summary>
        private Project _loadedProject;
        private Project _defaultProject;
        /// <summary>
        /// Becomes Created after CreateProject, Opened after OpenProject or any successful save,
        /// and NoProject after CloseProject.
        /// </summary>
        private ProjectStatus _projectStatus = ProjectStatus.NoProject;
        private NavAction _infoRequested = NavAction.None;
        private string _lastError = string.Empty;

        #region Properties
        public Project LoadedProject
        {
            get { return _loadedProject; }
        }
        public ProjectStatus ProjectStatus
        {
            get { return _projectStatus; }
        }
        public NavAction InfoRequested
        {
            get { return _infoRequested; }
            set { _infoRequested = value; }
        }
        public string LastError
        {
            get { return _lastError; }
        }
        /// <summary>
        /// The guidance group of InfoRequested, from the module its name starts with.
        /// </summary>
        public GuidanceGroup GuidanceGroup
        {
            // Matching is by name prefix, so every ConstructionMit action also falls under
            // Construction. LandUse is matched by value because its name has no module prefix;
            // None and any unmatched action give None.
            get
            {
                string name = _infoRequested.ToString();
                if (name.StartsWith("Area"))
                    return GuidanceGroup.AreaSource;
                if (name.StartsWith("Operational"))
                    return GuidanceGroup.Operational;
                if (name.StartsWith("Construction"))
                    return GuidanceGroup.Construction;
                if (_infoRequested == NavAction.LandUse)
                    return GuidanceGroup.Project;
                return GuidanceGroup.None;
            }
        }
        #endregion

        #region Project files
        /// <summary>
        /// Each call builds a new object graph from the file, so two reads of the same file never
        /// share modules. A missing file or unreadable XML throws, and callers catch it.
        /// </summary>
        private static Project ReadProjectFile(string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Project));
            using (FileStream stream = File.OpenRead(fileName))
            {
                return (Project)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// The serializer wraps a section's InvalidDataException; its own message is the one kept.
        /// </summary>
        private static string ErrorMessage(Exception ex)
        {
            // Example: a corrupt land-use section makes Deserialize throw an exception wrapping
            // Project's InvalidDataException. The walk stops at that exception and returns its
            // land-use message. With no InvalidDataException in the chain, the innermost message
            // is used.
            Exception inner = ex;
            while (inner.InnerException != null && !(inner is InvalidDataException))
                inner = inner.InnerException;
            return inner.Message;
        }

        /// <summary>
        /// Returns true when nothing is loaded and sets LastError, so callers treat true as a
        /// reason to stop.
        /// </summary>
        private bool NoProject()
        {
            if (_loadedProject != null)
                return false;
            _lastError = "No project is loaded.";
            return true;
        }

        public bool OpenProject(string projectToOpen, string emfacDirectory)
        {
            _lastError = string.Empty;
            try
            {
                // Both files are read before any field changes. A failure in either leaves the
                // previous project, default and status in place.
                Project project = ReadProjectFile(projectToOpen);
                Project defaultProject = ReadProjectFile(Path.Combine(emfacDirectory, DefaultFileDB.DefaultFileName));
                project.ProjectFileName = projectToOpen;
                // DataFolder must be set before LoadFactorTables, which finds every table there.
                // Totals are computed with false so the saved construction equipment is not reset.
                project.DataFolder = emfacDirectory;
                project.LoadFactorTables();
                project.CalcLandUseTotals(false);
                _loadedProject = project;
                _defaultProject = defaultProject;
                _projectStatus = ProjectStatus.Opened;
                return true;
            }
            catch (Exception ex)
            {
                _lastError = ErrorMessage(ex);
                return false;
            }
        }

        public bool SaveProject(string fileName, bool closeAfterSave)
        {
            _lastError = string.Empty;
            if (NoProject())
                return false;
            try
            {
                // XmlSerializer writes the ProjectRoot element and namespace from Project's
                // attributes and calls its WriteXml for the content.
                XmlSerializer serializer = new XmlSerializer(typeof(Project));
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                using (XmlWriter writer = XmlWriter.Create(fileName, settings))
                {
                    serializer.Serialize(writer, _loadedProject);
                }
                // The project takes the new file name only after a complete write; RestoreDataFile
                // later reads that file back. A Created project becomes Opened here.
                _loadedProject.ProjectFileName = fileName;
                _projectStatus = ProjectStatus.Opened;
                if (closeAfterSave)
                    CloseProject();
                return true;
            }
            catch (Exception ex)
            {
                _lastError = ErrorMessage(ex);
                return false;
            }
        }

        public bool CloseProject()
        {
            // Closing only drops the references: nothing is saved, and the call cannot fail.
            _loadedProject = null;
            _defaultProject = null;
            _projectStatus = ProjectStatus.NoProject;
            return true;
        }

        /// <summary>
        /// A new project is the default file of the data folder under the name of newContents.
        /// </summary>
        public bool CreateProject(DefaultFileDB.DefaultFileDBContents newContents, string commonDataLocation)
        {
            _lastError = string.Empty;
            try
            {
                // Only the name is taken from newContents. The file name stays empty until the
                // first save, so RestoreDataFile refuses until then.
                string defaultFile = Path.Combine(commonDataLocation, DefaultFileDB.DefaultFileName);
                Project project = ReadProjectFile(defaultFile);
                project.ProjectName = newContents.ProjectName;
                project.ProjectFileName = string.Empty;
                project.DataFolder = commonDataLocation;
                // A false result from InitPhases is turned into an exception. The catch below then
                // sets LastError, and the current project is not replaced.
                if (!project.Construction.InitPhases())
                    throw new InvalidDataException("The Default File is corrupt.");
                DropPhasesWithoutSetting(project.Construction);
                project.LoadFactorTables();
                project.CalcLandUseTotals(false);
                // The default is read a second time instead of being shared with project. The
                // default passed to calculations therefore keeps the file's values while the new
                // project is edited.
                _defaultProject = ReadProjectFile(defaultFile);
                _loadedProject = project;
                _projectStatus = ProjectStatus.Created;
                return true;
            }
            catch (Exception ex)
            {
                _lastError = ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// The default file's phases are only the models that AddPhase clones, and InitPhases drops
        /// their settings: a new project keeps no phase without a setting, or a phase added later on
        /// the same dates would find the model instead of itself.
        /// </summary>
        private static void DropPhasesWithoutSetting(Construction c)
        {
            // Example: a demolition phase with PhaseKey k stays only if some setting has
            // PhaseTypeKey "ConstructionDemolition:k", built from the enum name, a colon and the
            // key. Only the seven non-mitigation phase lists are filtered.
            List<string> keys = new List<string>();
            foreach (ConstructionPhaseSetting s in c.ConstructionPhaseSetting)
                keys.Add(s.PhaseTypeKey);
            c.DemoPhases.RemoveAll(delegate(ConstructionPhaseDemo p) { return !keys.Contains(NavAction.ConstructionDemolition + ":" + p.PhaseKey); });
            c.FineGradingPhases.RemoveAll(delegate(ConstructionPhaseFineGrading p) { return !keys.Contains(NavAction.ConstructionFineSiteGrading + ":" + p.PhaseKey); });
            c.MassGradingPhases.RemoveAll(delegate(ConstructionPhaseMassGrading p) { return !keys.Contains(NavAction.ConstructionMassSiteGrading + ":" + p.PhaseKey); });
            c.TrenchingPhases.RemoveAll(delegate(ConstructionPhaseTrenching p) { return !keys.Contains(NavAction.ConstructionTrenching + ":" + p.PhaseKey); });
            c.ConstructionPhases.RemoveAll(delegate(ConstructionPhaseConstruction p) { return !keys.Contains(NavAction.ConstructionBldgConstruction + ":" + p.PhaseKey); });
            c.CoatingPhases.RemoveAll(delegate(ConstructionPhaseCoating p) { return !keys.Contains(NavAction.ConstructionCoating + ":" + p.PhaseKey); });
            c.AsphaltPhases.RemoveAll(delegate(ConstructionPhaseAsphalt p) { return !keys.Contains(NavAction.ConstructionAsphalt + ":" + p.PhaseKey); });
        }
        #endregion

        #region Module data
        /// <summary>
        /// Copies the module of action from source into the loaded project.
        /// </summary>
        private bool CopyModule(Project source, NavAction action)
        {
            // The section's objects are taken from source by reference; callers pass a freshly
            // read project, so nothing ends up shared with another loaded object. The five hearth
            // members are copied together.
            AreaSource to = _loadedProject.AreaSource;
            AreaSource from = source.AreaSource;
            switch (action)
            {
                case NavAction.AreaNatGas:
                    to.NaturalGas = from.NaturalGas;
                    break;
                case NavAction.AreaHearth:
                    to.Hearth = from.Hearth;
                    to.WoodStoves = from.WoodStoves;
                    to.WoodStoveStats = from.WoodStoveStats;
                    to.WoodFireplace = from.WoodFireplace;
                    to.NaturalGasFireplace = from.NaturalGasFireplace;
                    break;
                case NavAction.AreaLandscape:
                    to.Landscape = from.Landscape;
                    break;
                case NavAction.AreaConsumer:
                    to.Consumer = from.Consumer;
                    break;
                case NavAction.AreaCoating:
                    to.Coating = from.Coating;
                    to.CoatingRules = from.CoatingRules;
                    break;
                case NavAction.OperationalVehicle:
                    // The restored operational module may carry a different target year, so the
                    // vehicle tables are reloaded for it.
                    _loadedProject.Operational = source.Operational;
                    _loadedProject.ResetEmfac();
                    break;
                default:
                    // LandUse, None and every construction action have no module here, so they are
                    // reported as not restorable.
                    _lastError = "There is no data to restore for " + action.ToString() + ".";
                    return false;
            }
            return true;
        }

        public bool RestoreDefaultData(NavAction action)
        {
            _lastError = string.Empty;
            if (NoProject())
                return false;
            try
            {
                // Reads the default file anew instead of using _defaultProject, so the copied
                // objects are not shared with the default kept for calculations.
                return CopyModule(ReadProjectFile(Path.Combine(_loadedProject.DataFolder, DefaultFileDB.DefaultFileName)), action);
            }
            catch (Exception ex)
            {
                _lastError = ErrorMessage(ex);
                return false;
            }
        }

        public bool RestoreDataFile(NavAction action)
        {
            _lastError = string.Empty;
            if (NoProject())
                return false;
            // A created project has an empty file name until it is saved, and a file deleted since
            // the last save is refused too.
            if (_loadedProject.ProjectFileName.Length == 0 || !File.Exists(_loadedProject.ProjectFileName))
            {
                _lastError = "The project has not been saved.";
                return false;
            }
            try
            {
                return CopyModule(ReadProjectFile(_loadedProject.ProjectFileName), action);
            }
            catch (Exception ex)
            {
                _lastError = ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Reloads the factor tables, and with resetVehicles the vehicle fleet of the default file.
        /// </summary>
        public bool ResetEmfacData(bool resetVehicles)
        {
            _lastError = string.Empty;
            if (NoProject())
                return false;
            try
            {
                // The fleet comes from a fresh read of the default file. LoadFactorTables then
                // reloads the equipment tables and the vehicle tables of the current target year.
                if (resetVehicles)
                {
                    Project defaultProject = ReadProjectFile(Path.Combine(_loadedProject.DataFolder, DefaultFileDB.DefaultFileName));
                    _loadedProject.Operational.Vehicles = defaultProject.Operational.Vehicles;
                }
                _loadedProject.LoadFactorTables();
                return true;
            }
            catch (Exception ex)
            {
                _lastError = ErrorMessage(ex);
                return false;
            }
        }

        public bool CheckAllBizObjectsValid()
        {
            _lastError = string.Empty;
            if (NoProject())
                return false;
            // Wood stove shares are fractions: 0.6 and 0.5 add up to 1.1 and fail, while a total
            // of exactly 1 passes.
            if (_loadedProject.AreaSource.SumWoodStovePercent() > 1)
            {
                _lastError = "The wood stove types add up to more than 100 percent.";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Switches an area module (no key) or a construction phase or its mitigation (key = phase
        /// key) on or off; false when the project has no such setting.
        /// </summary>
        public bool ChangeNavChecked(NavAction action, bool newState, string key)
        {
            _lastError = string.Empty;
            if (NoProject())
                return false;
            // The enum name serves as the setting key, and newState is stored as 1 or 0.
            string name = action.ToString();
            int value = newState ? 1 : 0;
            // Area modules need no key. An Area name missing from Settings falls through to the
            // error below.
            if (name.StartsWith("Area") && _loadedProject.AreaSource.Settings.ContainsKey(name))
            {
                _loadedProject.AreaSource.SetIndividualSetting(name, value);
                return true;
            }
            // Construction and mitigation phases need key to pick the phase; LandUse,
            // OperationalVehicle and None reach the error. Example: ConstructionDemolition with
            // key "2" and no such phase gives "The project has no setting
            // ConstructionDemolition:2."
            if (name.StartsWith("Construction") && _loadedProject.Construction.IsPhaseInSetting(name, key))
            {
                _loadedProject.Construction.SetIndividualSetting(name, value, key);
                return true;
            }
            _lastError = "The project has no setting " + name + (string.IsNullOrEmpty(key) ? "" : ":" + key) + ".";
            return false;
        }
        #endregion

        #region Calculations
        /// <summary>
        /// Rebuilds the construction calendar: every work day of each switched-on phase, in
        /// ascending date order, holds the phase's PhaseTypeKey.
        /// </summary>
        private static void FillConstructionCalendar(Construction construction)
        {
            ConstructionCalendar calendar = construction.ConstructionCalendar;
            calendar.ClearDictionary();
            // Only phases switched on with value 1 count; a key missing from Settings counts as
            // off. With none on, the calendar stays cleared.
            List<ConstructionPhaseSetting> phases = construction.ConstructionPhaseSetting.FindAll(delegate(ConstructionPhaseSetting p)
                { return construction.Settings.ContainsKey(p.PhaseTypeKey) && construction.Settings[p.PhaseTypeKey] == 1; });
            if (phases.Count == 0)
                return;
            // The day loop spans from the earliest start to the latest end, compared as dates so
            // time parts are ignored. Example: phases on days 1–10 and 8–20 of a year give a span
            // of days 1–20, and work days 8–10 are set for both phases.
            DateTime first = phases[0].StartDate.Date, last = phases[0].EndDate.Date;
            foreach (ConstructionPhaseSetting p in phases)
            {
                if (p.StartDate.Date < first) first = p.StartDate.Date;
                if (p.EndDate.Date > last) last = p.EndDate.Date;
            }
            for (DateTime day = first; day <= last; day = day.AddDays(1))
            {
                foreach (ConstructionPhaseSetting p in phases)
                {
                    if (day >= p.StartDate.Date && day <= p.EndDate.Date && DateCalc.IsWorkDay(day, p.WorkDaysPerWeek))
                    {
                        // YearToSet and DayToSet select the day that SetOneString writes to, so
                        // both must be set before each call.
                        calendar.YearToSet = day.Year;
                        calendar.DayToSet = day.DayOfYear;
                        calendar.SetOneString(p.PhaseTypeKey);
                    }
                }
            }
        }

        public bool CalculateEmissions(CalcType calcType)
        {
            _lastError = string.Empty;
            if (NoProject())
                return false;
            try
            {
                // Totals are recomputed first because land uses may have changed since the last
                // run; false keeps construction equipment as it is.
                _loadedProject.CalcLandUseTotals(false);
                switch (calcType)
                {
                    case CalcType.Area:
                        _loadedProject.AreaSource.CalcEmissions(_loadedProject, _defaultProject);
                        break;
                    case CalcType.OpVeh:
                        _loadedProject.Operational.CalcEmissions(_loadedProject, _defaultProject);
                        break;
                    case CalcType.Construction:
                        // The calendar is rebuilt from the current settings before the
                        // construction calculation runs. That calculation reports failure as
                        // false, and its own LastError is copied here.
                        FillConstructionCalendar(_loadedProject.Construction);
                        if (!_loadedProject.Construction.CalcEmissions(_loadedProject))
                        {
                            _lastError = _loadedProject.Construction.LastError;
                            return false;
                        }
                        break;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Unlike the file operations, this keeps the raw message without unwrapping it
                // through ErrorMessage.
                _lastError = ex.Message;
                return false;
            }
        }
        #endregion
    }
}
