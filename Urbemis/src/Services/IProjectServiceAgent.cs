/*
 * Declares the contract for a service that manages one loaded project: opening, creating, saving,
 * closing, validating, restoring or resetting data, and calculating emissions. Every operation
 * reports success as a bool, with a separate text property for the last error.
 */
using Urbemis.BizEntities;
using Urbemis.Constants;

namespace Urbemis.Services
{
    public interface IProjectServiceAgent
    {
        Project LoadedProject { get; }
        ProjectStatus ProjectStatus { get; }
        NavAction InfoRequested { get; set; }
        string LastError { get; }
        GuidanceGroup GuidanceGroup { get; }

        bool OpenProject(string projectToOpen, string emfacDirectory);
        bool CheckAllBizObjectsValid();
        /// <summary>
        /// The second argument states whether the project is also closed once the save completes.
        /// </summary>
        bool SaveProject(string fileName, bool closeAfterSave);
        bool CloseProject();

        bool CreateProject(DefaultFileDB.DefaultFileDBContents newContents, string commonDataLocation);
        bool RestoreDefaultData(NavAction action);
        bool RestoreDataFile(NavAction action);
        bool ResetEmfacData(bool resetVehicles);

        bool ChangeNavChecked(NavAction action, bool newState, string key);
        bool CalculateEmissions(CalcType calcType);
    }
}
