/*
 * Exercises ProjectServiceAgent, which holds one loaded Project and reports failure by returning
 * false with the reason in LastError. Most tests start from TestData.MixedProject or NewProject,
 * which build a project from the data folder's default file. They then edit fields on
 * LoadedProject directly and call one agent method to see how it reacts. Open, save and restore
 * tests write .urb files into fresh temp folders, so no two runs share a file. Order matters:
 * restoring from file needs a saved project, and after CloseProject emission runs fail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Urbemis.BizEntities;
using Urbemis.Constants;
using Urbemis.Services;
using Xunit;

namespace Urbemis.Tests
{
    /// <summary>
    /// The service agent: open, create, save, close, switches, restore, reload factors,
    /// validation and guidance groups.
    /// </summary>
    public class ProjectTests
    {
        /// <summary>
        /// Adds one construction phase through the temp list: the current phases are copied into
        /// ConstructionPhaseSettingTemp, the new setting is appended, and ProcessTempPhases merges
        /// them back, comparing against the default file's Construction. The switch test later
        /// addresses this phase by the key 0302200903272009, which matches the dates given here as
        /// month-day-year start and end.
        /// </summary>
        private static void AddPhase(Project project, NavAction type, DateTime start, DateTime end)
        {
            Construction c = project.Construction;
            c.SetPhasesIntoPhaseTemp();
            ConstructionPhaseSetting s = new ConstructionPhaseSetting();
            s.PhaseType = type.ToString();
            s.StartDate = start;
            s.EndDate = end;
            s.WorkDaysPerWeek = 5;
            s.NamedEquipment = "DefaultEquipList";
            s.CalculateKey();
            s.PhaseHoldTypeKey = "new";
            c.ConstructionPhaseSettingTemp.Add(s);
            // ProcessTempPhases returns false on failure, and the Construction's LastError becomes
            // the assertion message.
            Assert.True(c.ProcessTempPhases(TestData.DefaultProject().Construction, project), c.LastError);
        }

        [Fact]
        public void OpenFailsWithTheSectionsMessage()
        {
            ProjectServiceAgent agent = new ProjectServiceAgent();
            // A missing file fails before anything loads: the message names the file and
            // LoadedProject stays null.
            Assert.False(agent.OpenProject(TestData.TempFile("missing.urb"), TestData.DataFolder));
            Assert.Contains("missing.urb", agent.LastError);
            Assert.Null(agent.LoadedProject);

            ProjectServiceAgent saved = TestData.MixedProject();
            string file = TestData.TempFile("good.urb");
            Assert.True(saved.SaveProject(file, true));
            // The clean saved text is kept so that each corruption below starts from a valid file
            // instead of stacking on the one before.
            string text = File.ReadAllText(file);

            // A non-numeric value in an Area Source setting must be reported as corruption of that
            // section; more detail may follow, hence StartsWith.
            File.WriteAllText(file, text.Replace("<Setting id=\"AreaNatGas\">1</Setting>", "<Setting id=\"AreaNatGas\">on</Setting>"));
            Assert.False(agent.OpenProject(file, TestData.DataFolder));
            Assert.StartsWith("The Area Source portion of the data file is corrupt.", agent.LastError);

            File.WriteAllText(file, text.Replace("<ConstructionCalendarCollection />",
                "<ConstructionCalendarCollection><Year year=\"2009\"><Day day=\"x\"><PhaseKey>a</PhaseKey></Day></Year></ConstructionCalendarCollection>"));
            // A calendar day that is not a number must fail the Construction section with exactly
            // this message.
            Assert.False(agent.OpenProject(file, TestData.DataFolder));
            Assert.Equal("The Construction portion of the data file is corrupt.", agent.LastError);

            File.WriteAllText(file, text);
            // The file is valid again, but the folder given has no default file, and the open
            // still fails naming that file, so opening needs both.
            Assert.False(agent.OpenProject(file, TestData.TempFile("nothing")));
            Assert.Contains(DefaultFileDB.DefaultFileName, agent.LastError);
        }

        [Fact]
        public void CreateStartsFromTheDefaultFileAndCloseUnloads()
        {
            ProjectServiceAgent agent = new ProjectServiceAgent();
            // With nothing loaded, validation returns false with a message instead of throwing.
            Assert.False(agent.CheckAllBizObjectsValid());
            Assert.Equal("No project is loaded.", agent.LastError);
            DefaultFileDB.DefaultFileDBContents contents = new DefaultFileDB.DefaultFileDBContents();
            contents.ProjectName = "Hillside";
            Assert.True(agent.CreateProject(contents, TestData.DataFolder), agent.LastError);
            Assert.Equal(ProjectStatus.Created, agent.ProjectStatus);
            Assert.Equal("Hillside", agent.LoadedProject.ProjectName);
            // The default file's phases have no enabled flag, so InitPhases drops them all.
            Assert.Empty(agent.LoadedProject.Construction.ConstructionPhaseSetting);
            // The new project takes its operational target year and its summer EMFAC readiness
            // from the default data.
            Assert.Equal("2010", agent.LoadedProject.Operational.OperationalYear.TargetYear);
            Assert.True(agent.LoadedProject.EmfacSummerReady);
            Assert.True(agent.CheckAllBizObjectsValid());
            // Closing drops both the project and its status, so an emission run afterwards fails
            // for want of a project.
            Assert.True(agent.CloseProject());
            Assert.Null(agent.LoadedProject);
            Assert.Equal(ProjectStatus.NoProject, agent.ProjectStatus);
            Assert.False(agent.CalculateEmissions(CalcType.Area));
        }

        [Fact]
        public void LandUseTotalsGroupTheKeysAndReachConstruction()
        {
            // Keys 2 and 8 both count as multi-family: 20 + 5 = 25 units on 2 + 1 = 3 acres, and
            // 10 + 25 = 35 residential units. Non-residential footage is 12.5 thousand sq ft for
            // the mall plus 300 students at 71 sq ft for the school (the ST rate CalcSqFt gives
            // key 10): 12,500 + 21,300 = 33,800, on 1 + 3 = 4 acres. All five acreages sum to 11,
            // and a quarter of that, 2.75, is expected as disturbed.
            ProjectServiceAgent agent = TestData.NewProject(
                new object[] { 1, "Single family", "DU", 10, 4, 9.57 },
                new object[] { 2, "Condominiums", "DU", 20, 2, 5.86 },
                new object[] { 8, "Mobile homes", "DU", 5, 1, 4.99 },
                new object[] { 20, "Strip mall", "FT", 12.5, 1, 44.32 },
                new object[] { 10, "Elementary school", "ST", 300, 3, 1.29 });
            Project p = agent.LoadedProject;
            Assert.Equal(10, p.SingleFamilyUnits);
            Assert.Equal(25, p.MultiFamilyUnits);
            Assert.Equal(35, p.ResUnits);
            Assert.Equal(3, p.MultiFamilyAcreage);
            Assert.Equal(33800, p.NonResSquareFootage);
            Assert.Equal(4, p.NonResAcreage);
            Assert.Equal(11, p.Construction.TotalAcreage);
            Assert.Equal(2.75, p.Construction.TotalAcreageDisturbed);
            // The third construction acreage entry carries the same non-residential footage, which
            // shows that the totals reach Construction.
            Assert.Equal(33800, p.Construction.LanduseAcreage[2].SquareFoot);
        }

        [Fact]
        public void SwitchesChangeOnlyExistingSettings()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            Project p = agent.LoadedProject;
            // Area switches take an empty key, and switching one off stores 0.
            Assert.True(agent.ChangeNavChecked(NavAction.AreaLandscape, false, ""));
            Assert.Equal(0, p.AreaSource.GetIndividualSetting("AreaLandscape"));
            AddPhase(p, NavAction.ConstructionTrenching, new DateTime(2009, 3, 2), new DateTime(2009, 3, 27));
            // Construction switches are addressed by phase key, so they work only after AddPhase
            // has created the trenching phase.
            Assert.True(agent.ChangeNavChecked(NavAction.ConstructionMitTrenching, true, "0302200903272009"));
            Assert.Equal(1, p.Construction.GetIndividualSetting("ConstructionMitTrenching", "0302200903272009"));
            Assert.True(agent.ChangeNavChecked(NavAction.ConstructionTrenching, false, "0302200903272009"));
            Assert.Equal(0, p.Construction.GetIndividualSetting("ConstructionTrenching", "0302200903272009"));
            // No asphalt phase exists under this key, so there is no setting to change and the
            // call fails.
            Assert.False(agent.ChangeNavChecked(NavAction.ConstructionMitAsphalt, true, "0302200903272009"));
            // Operational vehicles have no switch setting here, so the call fails and fills
            // LastError.
            Assert.False(agent.ChangeNavChecked(NavAction.OperationalVehicle, true, ""));
            Assert.NotEmpty(agent.LastError);
        }

        [Fact]
        public void RestoreTakesTheDefaultOrTheSavedModule()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            AreaSource area = agent.LoadedProject.AreaSource;
            area.NaturalGas.ResidentialUse = 1000;
            // Restoring from the data file needs a saved file path, which a newly created project
            // lacks.
            Assert.False(agent.RestoreDataFile(NavAction.AreaNatGas));
            Assert.Equal("The project has not been saved.", agent.LastError);
            Assert.True(agent.RestoreDefaultData(NavAction.AreaNatGas));
            // Restoring defaults reloads the natural gas module from the default file, overwriting
            // the 1000.
            Assert.Equal(6665, area.NaturalGas.ResidentialUse);

            area.Hearth.WoodStoves = 40;
            // Saving records the path that RestoreDataFile later reads back.
            Assert.True(agent.SaveProject(TestData.TempFile("saved.urb"), false));
            area.Hearth.WoodStoves = 5;
            area.Landscape.DaysPerYear = 1;
            // Only the named module is reloaded: the hearth gets its saved 40 back, while the
            // landscape edit made after saving stays.
            Assert.True(agent.RestoreDataFile(NavAction.AreaHearth));
            Assert.Equal(40, area.Hearth.WoodStoves);
            Assert.Equal(1, area.Landscape.DaysPerYear);
            // Land use has no default-data restore, so the call fails.
            Assert.False(agent.RestoreDefaultData(NavAction.LandUse));
        }

        [Fact]
        public void ResetEmfacDataReloadsTablesAndOptionallyTheFleet()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            Project p = agent.LoadedProject;
            p.Operational.Vehicles[0].PercentType = 70;
            // For a target year of 2031 the reset is expected to leave the EMFAC tables unloaded,
            // with summer not ready and no winter data; passing false keeps the edited fleet share
            // of 70.
            p.Operational.OperationalYear.TargetYear = "2031";
            Assert.True(agent.ResetEmfacData(false));
            Assert.False(p.EmfacSummerReady);
            Assert.Null(p.EmfacWinter);
            Assert.Equal(70, p.Operational.Vehicles[0].PercentType);
            p.Operational.OperationalYear.TargetYear = "2009";
            // With a year the tables cover and true, both seasons load and the fleet share returns
            // to its default.
            Assert.True(agent.ResetEmfacData(true));
            Assert.True(p.EmfacSummerReady);
            Assert.True(p.EmfacWinter.CheckEmfacTempAvailable("50"));
            Assert.Equal(50.2f, p.Operational.Vehicles[0].PercentType);
        }

        [Fact]
        public void WoodStoveSharesAboveOneAreInvalid()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            List<AreaSourceWoodStoveType> stoves = agent.LoadedProject.AreaSource.WoodStoves;
            // Shares are fractions: 0.4 + 0.7 + 0 = 1.1 exceeds one and fails with a wood stove
            // message, while 0.4 + 0.6 reaches exactly one and passes.
            stoves[0].StovePercent = 0.4f;
            stoves[1].StovePercent = 0.7f;
            stoves[2].StovePercent = 0f;
            Assert.False(agent.CheckAllBizObjectsValid());
            Assert.Contains("wood stove", agent.LastError);
            stoves[1].StovePercent = 0.6f;
            Assert.True(agent.CheckAllBizObjectsValid());
        }

        [Theory]
        [InlineData(NavAction.AreaHearth, GuidanceGroup.AreaSource)]
        [InlineData(NavAction.OperationalVehicle, GuidanceGroup.Operational)]
        [InlineData(NavAction.ConstructionMitDemolition, GuidanceGroup.Construction)]
        [InlineData(NavAction.LandUse, GuidanceGroup.Project)]
        [InlineData(NavAction.None, GuidanceGroup.None)]
        public void GuidanceGroupFollowsTheRequestedTopic(NavAction action, GuidanceGroup group)
        {
            // Setting InfoRequested alone decides GuidanceGroup, with no project loaded. In these
            // cases the Area, Operational and Construction topics map to their own groups, land
            // use maps to Project, and None maps to None.
            ProjectServiceAgent agent = new ProjectServiceAgent();
            agent.InfoRequested = action;
            Assert.Equal(group, agent.GuidanceGroup);
        }
    }
}
