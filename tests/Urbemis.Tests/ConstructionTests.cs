/*
 * Exercises construction emissions and phase editing on TestData.MixedProject. Phases are edited
 * through ConstructionPhaseSettingTemp: SetPhasesIntoPhaseTemp is called, entries are added,
 * changed or removed, and Process hands the list to ProcessTempPhases along with the construction
 * data of a fresh default project. Calculate runs CalcType.Construction and returns the output.
 * Row, Count and Lines then pick result rows and description lines by their text. The tests
 * compare hand-computed dust, offgas, coating and trip values, and check mitigation, edits to
 * phase keys, named equipment lists, saving and reopening, and the error raised when there are no
 * phases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Urbemis.BizEntities;
using Urbemis.Constants;
using Urbemis.Services;
using Xunit;

namespace Urbemis.Tests
{
    /// <summary>
    /// Construction emissions and phase editing on the mixed project: 9.25 acres disturbed, 150
    /// units, 20,000 sq ft, trips of 10.8 miles.
    /// </summary>
    public class ConstructionTests
    {
        /// <summary>
        /// PhaseDesc drops "Construction" from the type name, so ConstructionDemolition becomes
        /// "Demolition phase", which Lines later matches at the start of a line. CalculateKey has
        /// to run before the hold key is built, because that key is "new:" plus the PhaseTypeKey it
        /// computes.
        /// </summary>
        private static ConstructionPhaseSetting Phase(NavAction type, DateTime start, DateTime end)
        {
            ConstructionPhaseSetting p = new ConstructionPhaseSetting();
            p.PhaseType = type.ToString();
            p.StartDate = start;
            p.EndDate = end;
            p.WorkDaysPerWeek = 5;
            p.PhaseDesc = type.ToString().Replace("Construction", "") + " phase";
            p.NamedEquipment = "DefaultEquipList";
            p.CalculateKey();
            p.PhaseHoldTypeKey = "new:" + p.PhaseTypeKey;
            return p;
        }

        private static void Process(ProjectServiceAgent agent)
        {
            Construction c = agent.LoadedProject.Construction;
            // When the processing step returns false, the construction's own LastError becomes the
            // failure message.
            Assert.True(c.ProcessTempPhases(TestData.DefaultProject().Construction, agent.LoadedProject), c.LastError);
        }

        /// <summary>
        /// Demolition on the default file's own dates (20 work days), mass grading (45), building
        /// from June 2009 to May 2010, and coating across the VOC rule change of 1 July 2010 (44).
        /// </summary>
        private static ProjectServiceAgent FourPhases()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            List<ConstructionPhaseSetting> temp = agent.LoadedProject.Construction.ConstructionPhaseSettingTemp;
            agent.LoadedProject.Construction.SetPhasesIntoPhaseTemp();
            // Jan 5 to Jan 30, 2009 runs Monday to Friday over four weeks, which gives 20 work
            // days. Grading, from Mar 30 to May 29, covers nine weeks, which gives 45.
            temp.Add(Phase(NavAction.ConstructionDemolition, new DateTime(2009, 1, 5), new DateTime(2009, 1, 30)));
            temp.Add(Phase(NavAction.ConstructionMassSiteGrading, new DateTime(2009, 3, 30), new DateTime(2009, 5, 29)));
            temp.Add(Phase(NavAction.ConstructionBldgConstruction, new DateTime(2009, 6, 1), new DateTime(2010, 5, 28)));
            // June 1 to July 30, 2010 has 22 work days in June and 22 in July, 44 in all, and
            // straddles July 1.
            temp.Add(Phase(NavAction.ConstructionCoating, new DateTime(2010, 6, 1), new DateTime(2010, 7, 30)));
            Process(agent);
            return agent;
        }

        /// <summary>
        /// Demolition's mitigation on: water (36 % of dust) and every equipment row's aqueous
        /// diesel fuel (14 % of NOX, 63 % of PM exhaust).
        /// </summary>
        private static ConstructionPhaseDemo MitigateDemolition(ProjectServiceAgent agent)
        {
            // FourPhases makes exactly one demolition phase, so index 0 is it.
            ConstructionPhaseDemo demo = agent.LoadedProject.Construction.DemoPhases[0];
            // The phase's mitigation setting is switched on by its key before its measures are
            // enabled.
            Assert.True(agent.ChangeNavChecked(NavAction.ConstructionMitDemolition, true, demo.PhaseKey), agent.LastError);
            foreach (ConstructionMitigation m in demo.Mitigation)
                m.Measures[0].MeasureON = true;
            return demo;
        }

        private static Output Calculate(ProjectServiceAgent agent)
        {
            Assert.True(agent.CalculateEmissions(CalcType.Construction), agent.LastError);
            return agent.LoadedProject.Output;
        }

        /// <summary>
        /// The first row of the phase (start of its middle text) and item; it must be there.
        /// </summary>
        private static OutputConstructionItem Row(List<OutputConstructionItem> rows, string phase, string item)
        {
            // Find returns the first match or null, and NotNull turns a missing row into a clear
            // failure. ?? "" protects rows that have no middle text. StartsWith lets "Demolition"
            // match a middle text that also carries the dates.
            OutputConstructionItem row = rows.Find(delegate(OutputConstructionItem r)
                { return (r.MiddleDesc ?? "").StartsWith(phase) && r.InnerDesc == item; });
            Assert.NotNull(row);
            return row;
        }

        private static int Count(List<OutputConstructionItem> rows, string outer, string middle)
        {
            // A null middle matches any middle text. The outer text is matched with Contains so
            // that a year or a label anywhere in it counts.
            return rows.FindAll(delegate(OutputConstructionItem r)
                { return (r.OuterDesc ?? "").Contains(outer) && (middle == null || r.MiddleDesc == middle); }).Count;
        }

        private static int Lines(List<OutputConstructionTextItem> desc, string start)
        {
            return desc.FindAll(delegate(OutputConstructionTextItem t) { return t.ItemDesc.StartsWith(start); }).Count;
        }

        [Fact]
        public void FourPhasesOverTwoYearsGiveDailyAnnualAndSummaryRows()
        {
            ProjectServiceAgent agent = FourPhases();
            MitigateDemolition(agent);
            Output o = Calculate(agent);
            foreach (List<OutputConstructionItem> rows in new List<OutputConstructionItem>[] { o.ConstructionDaily,
                o.ConstructionDailyMit, o.ConstructionAnnual, o.ConstructionAnnualMit })
            {
                // Phases in both 2009 and 2010 must give rows for each year in all four lists.
                Assert.True(Count(rows, "2009", null) > 0);
                Assert.True(Count(rows, "2010", null) > 0);
            }
            // One unmitigated and one mitigated summary row per year, which gives two of each.
            Assert.Equal(2, Count(o.ConstructionSummaryDaily, "lbs/day unmitigated", "U"));
            Assert.Equal(2, Count(o.ConstructionSummaryDaily, "lbs/day mitigated", "M"));
            Assert.Equal(2, Count(o.ConstructionSummaryAnnual, "tons/year unmitigated", "U"));
            Assert.Equal(2, Count(o.ConstructionSummaryAnnual, "tons/year mitigated", "M"));
            Assert.Equal(2, Count(o.ConstructionSummaryAnnual, "Percent Reduction", null));
            Assert.True(o.ConstructionSummaryAnnual[2].OuterNOX > 0);
            // Grading dust counts in the year: 9.25 acres x 10 pounds a day over 45 days.
            Assert.Equal(9.25 * 10 * 45 / 2000, Row(o.ConstructionAnnual, "Mass Grading", "Fugitive Dust").InnerPM10Dust.Value, 6);
            foreach (string item in new string[] { "Off Road Diesel", "On Road Diesel", "Worker Trips", "Vendor Trips", "Architectural Coating" })
                Assert.True(o.ConstructionAnnual.Exists(delegate(OutputConstructionItem r) { return r.InnerDesc == item; }), item);
        }

        [Fact]
        public void DemolitionDustIsDailyByTheDayAndAverageInTheYear()
        {
            ProjectServiceAgent agent = FourPhases();
            // 30,000 cubic feet in all: 12.6 pounds over 20 days, against 1.05 pounds a day.
            agent.LoadedProject.Construction.DemoPhases[0].BuildingVolumeTotal = 30000;
            Output o = Calculate(agent);
            OutputConstructionItem daily = Row(o.ConstructionDaily, "Demolition", "Fugitive Dust");
            Assert.Equal(2.5 * 0.42, daily.InnerPM10Dust.Value, 5);
            OutputConstructionItem annual = Row(o.ConstructionAnnual, "Demolition", "Fugitive Dust");
            Assert.Equal(30 * 0.42 / 2000, annual.InnerPM10Dust.Value, 6);
            // PM2.5 dust is taken as 0.208 of the PM10 dust.
            Assert.Equal(0.208 * 30 * 0.42 / 2000, annual.InnerPM25Dust.Value, 6);
            // 2,500 / 540 truck loads a day, round trips of 10.8 miles.
            Assert.Equal(1, Lines(o.ConstructionDesc, "On Road Truck Travel: 100 miles a day"));
        }

        [Fact]
        public void MitigationLowersOnlyTheMitigatedSide()
        {
            ProjectServiceAgent agent = FourPhases();
            // A copy keeps the first run's rows apart from anything the second calculation leaves
            // in the output.
            List<OutputConstructionItem> before = new List<OutputConstructionItem>(Calculate(agent).ConstructionDaily);
            // With no mitigation on, the mitigated daily list stays empty.
            Assert.Empty(agent.LoadedProject.Output.ConstructionDailyMit);
            MitigateDemolition(agent);
            Output o = Calculate(agent);
            // Switching mitigation on must not change the unmitigated rows.
            for (int i = 0; i < before.Count; i++)
            {
                Assert.Equal(before[i].InnerNOX, o.ConstructionDaily[i].InnerNOX);
                Assert.Equal(before[i].InnerPM10Total, o.ConstructionDaily[i].InnerPM10Total);
            }
            // Factors of 0.64, 0.86 and 0.37 are one minus the 36 %, 14 % and 63 % reductions. ROG
            // has no reduction, so it stays equal.
            Assert.Equal(0.64 * Row(before, "Demolition", "Fugitive Dust").InnerPM10Dust.Value, Row(o.ConstructionDailyMit, "Demolition", "Fugitive Dust").InnerPM10Dust.Value, 6);
            OutputConstructionItem off = Row(before, "Demolition", "Off Road Diesel");
            OutputConstructionItem offMit = Row(o.ConstructionDailyMit, "Demolition", "Off Road Diesel");
            Assert.Equal(0.86 * off.InnerNOX.Value, offMit.InnerNOX.Value, 6);
            Assert.Equal(0.37 * off.InnerPM10Exhaust.Value, offMit.InnerPM10Exhaust.Value, 6);
            Assert.Equal(off.InnerROG, offMit.InnerROG);
            // Grading's mitigation is off: its mitigated rows are its unmitigated ones.
            Assert.Equal(Row(before, "Mass Grading", "Fugitive Dust").InnerPM10Dust, Row(o.ConstructionDailyMit, "Mass Grading", "Fugitive Dust").InnerPM10Dust);
        }

        [Fact]
        public void DescriptionsAreWrittenOnceForTheFirstYear()
        {
            ProjectServiceAgent agent = FourPhases();
            MitigateDemolition(agent);
            // Calculating twice checks that the descriptions are replaced and not added a second
            // time.
            Calculate(agent);
            Output o = Calculate(agent);
            foreach (ConstructionPhaseSetting s in agent.LoadedProject.Construction.ConstructionPhaseSetting)
                Assert.Equal(1, Lines(o.ConstructionDesc, s.PhaseDesc));
            Assert.Equal(3, Lines(o.ConstructionDesc, "Off-Road Equipment:"));
            Assert.Equal(1, Lines(o.ConstructionDesc, "Fugitive Dust: 2500 cubic feet of building volume a day"));
            Assert.Equal(1, Lines(o.ConstructionDesc, "Fugitive Dust: 9.25 acres disturbed a day"));
            // Demolition's heading, its water and the fuel of its three rows in use.
            Assert.Equal(5, o.ConstructionMitDesc.Count);
            Assert.Equal("Fugitive Dust: Water demolished area (NOX 0%, PM10 36%, PM25 36%)", o.ConstructionMitDesc[1].ItemDesc);
        }

        [Fact]
        public void OffGasCoatingAndTripsFollowTheProject()
        {
            ProjectServiceAgent agent = FourPhases();
            Construction c = agent.LoadedProject.Construction;
            // The two new phases are added after the four existing ones in the temp list.
            c.SetPhasesIntoPhaseTemp();
            c.ConstructionPhaseSettingTemp.Add(Phase(NavAction.ConstructionAsphalt, new DateTime(2009, 8, 3), new DateTime(2009, 8, 28)));
            c.ConstructionPhaseSettingTemp.Add(Phase(NavAction.ConstructionTrenching, new DateTime(2009, 8, 3), new DateTime(2009, 8, 14)));
            Process(agent);
            Output o = Calculate(agent);
            // 9.25 acres paved at 2.62 pounds an acre over 20 days; 20 truck trips an acre.
            Assert.Equal(9.25 * 2.62 / 20, Row(o.ConstructionDaily, "Asphalt", "Asphalt Offgas").InnerROG.Value, 5);
            Assert.Equal(1, Lines(o.ConstructionDesc, "On Road Truck Travel: 199.8 miles a day"));
            Row(o.ConstructionDaily, "Trenching", "Worker Trips");
            // 44,500 square feet in gallons of 180, at 150 g/l for 23 days and 100 for 22 (the
            // rules' pieces), over the phase's 44 days.
            double voc = (23 * 150 + 22 * 100) / 45.0;
            // 44,500 / 180 ≈ 247.2 gallons, times 3.785 liters and the weighted g/L, over 454
            // grams per pound, spread over 44 days.
            Assert.Equal(44500 / 180.0 * 3.785 * voc / 454 / 44, Row(o.ConstructionDaily, "Coating", "Architectural Coating").InnerROG.Value, 5);
            // Workers of 150 units at 0.36 and 20 x 1,000 sq ft at 0.32; the coating's own 20.
            Assert.Equal(1, Lines(o.ConstructionDesc, "Worker Trips: 60.4 a day"));
            Assert.Equal(1, Lines(o.ConstructionDesc, "Worker Trips: 20 a day"));
            double? vendorNOX = Row(o.ConstructionDaily, "Building", "Vendor Trips").InnerNOX;
            double? workerNOX = Row(o.ConstructionDaily, "Building", "Worker Trips").InnerNOX;
            Assert.True(vendorNOX > 0);
            // Commercial trips take the speed of trip type 0 (40 mph), workers that of type 5.
            agent.LoadedProject.Operational.TripChar.Find(delegate(OperationalTripChar t) { return t.SortNum == 0; }).AvgSpeed = 35;
            o = Calculate(agent);
            Assert.NotEqual(vendorNOX, Row(o.ConstructionDaily, "Building", "Vendor Trips").InnerNOX);
            Assert.Equal(workerNOX, Row(o.ConstructionDaily, "Building", "Worker Trips").InnerNOX);
        }

        [Fact]
        public void EditingRedatesRetypesAndRemovesPhases()
        {
            ProjectServiceAgent agent = FourPhases();
            ConstructionPhaseDemo demo = MitigateDemolition(agent);
            Construction c = agent.LoadedProject.Construction;
            string gradingKey = c.MassGradingPhases[0].PhaseKey;
            string coatingKey = c.CoatingPhases[0].PhaseKey;
            c.SetPhasesIntoPhaseTemp();
            List<ConstructionPhaseSetting> temp = c.ConstructionPhaseSettingTemp;
            // The demolition is redated, grading is retyped as trenching, and coating is removed,
            // all in one processing pass.
            temp[0].StartDate = new DateTime(2009, 2, 2);
            temp[0].EndDate = new DateTime(2009, 2, 27);
            temp[1].PhaseType = NavAction.ConstructionTrenching.ToString();
            temp.RemoveAt(3);
            Process(agent);
            // The demolition keeps its object and mitigation, but its key is rebuilt from the new
            // dates as start and end in MMddyyyy, and its setting moves off the old key.
            Assert.Same(demo, c.DemoPhases[0]);
            Assert.Equal("0202200902272009", demo.PhaseKey);
            Assert.Equal(1, c.GetIndividualSetting("ConstructionMitDemolition", demo.PhaseKey));
            Assert.False(c.IsPhaseInSetting("ConstructionMitDemolition", "0105200901302009"));
            Assert.Empty(c.MassGradingPhases);
            Assert.False(c.IsPhaseInSetting("ConstructionMassSiteGrading", gradingKey));
            // The retyped phase keeps its key but gets the new type's mitigation setting, off, and
            // the 17 rows of the default equipment list.
            Assert.Equal(gradingKey, c.TrenchingPhases[0].PhaseKey);
            Assert.Equal(0, c.GetIndividualSetting("ConstructionMitTrenching", gradingKey));
            Assert.Equal(17, c.TrenchingPhases[0].TrenchingEquip.Count);
            Assert.Empty(c.CoatingPhases);
            Assert.False(c.IsPhaseInSetting("ConstructionCoating", coatingKey));
            // The middle text of a row carries the phase's new date range.
            Row(Calculate(agent).ConstructionDaily, "Demolition 02/02/2009-02/27/2009", "Fugitive Dust");
        }

        [Fact]
        public void ChangingTheNamedEquipmentListRebuildsTheEquipment()
        {
            ProjectServiceAgent agent = FourPhases();
            Construction c = agent.LoadedProject.Construction;
            // Excavators (order 9, none for demolition by land use) and tractors (3).
            List<ConstructionEquipment> rows = c.GetIndividualEquipmentList("DefaultEquipment");
            // Shallow copies are used so the named list does not share objects with the default
            // list.
            c.NamedEquipDict["Small"] = new List<ConstructionEquipment> { rows[3].ShallowCopy(), rows[14].ShallowCopy() };
            ConstructionMitigation named = new ConstructionMitigation();
            named.GroupID = "OF";
            named.OrderForDisplay = 9;
            named.Measures.Add(new ConstructionMitMeasure());
            c.NamedEquipMitDict["Small"] = new List<ConstructionMitigation> { named };
            c.SetPhasesIntoPhaseTemp();
            c.ConstructionPhaseSettingTemp[0].NamedEquipment = "Small";
            Process(agent);
            ConstructionPhaseDemo demo = c.DemoPhases[0];
            // Two equipment rows come from the "Small" list. The first OF group has the single
            // measure of the named entry and the second has three. Three groups in all.
            Assert.Equal(2, demo.DemoExhaust.Count);
            List<ConstructionMitigation> of = demo.Mitigation.FindAll(delegate(ConstructionMitigation m) { return m.GroupID == "OF"; });
            Assert.Equal(2, of.Count);
            Assert.Single(of[0].Measures);
            Assert.Equal(3, of[1].Measures.Count);
            Assert.Equal(3, demo.Mitigation.Count);
            // A phase's measures are its own, not the named list's.
            of[0].Measures[0].MeasureON = true;
            Assert.False(named.Measures[0].MeasureON);
            Output o = Calculate(agent);
            Assert.Equal(1, Lines(o.ConstructionDesc, "3 Tractors/Loaders/Backhoes (108 hp) operating at a 0.55 load factor for 8 hours per day; Engine Built/Rebuilt in 2005"));
            c.SetPhasesIntoPhaseTemp();
            // Going back to DefaultEquipList rebuilds the same demolition object with 17 equipment
            // rows and 18 mitigation groups.
            c.ConstructionPhaseSettingTemp[0].NamedEquipment = "DefaultEquipList";
            Process(agent);
            Assert.Equal(17, demo.DemoExhaust.Count);
            Assert.Equal(18, demo.Mitigation.Count);
        }

        [Fact]
        public void ProjectWithPhasesSavesAndOpensAgain()
        {
            ProjectServiceAgent agent = FourPhases();
            MitigateDemolition(agent);
            Output o = Calculate(agent);
            string file = TestData.TempFile("phases.urb");
            Assert.True(agent.SaveProject(file, false), agent.LastError);
            ProjectServiceAgent again = new ProjectServiceAgent();
            Assert.True(again.OpenProject(file, TestData.DataFolder), again.LastError);
            Assert.Equal(ProjectStatus.Opened, again.ProjectStatus);
            Assert.Equal(file, again.LoadedProject.ProjectFileName);
            string second = TestData.TempFile("second.urb");
            Assert.True(again.SaveProject(second, false), again.LastError);
            // Saving the reopened project must give exactly the same file text, so nothing changes
            // on the round trip.
            Assert.Equal(System.IO.File.ReadAllText(file), System.IO.File.ReadAllText(second));
            Construction a = agent.LoadedProject.Construction, b = again.LoadedProject.Construction;
            Assert.Equal(a.Settings, b.Settings);
            Assert.Equal(4, b.ConstructionPhaseSetting.Count);
            for (int i = 0; i < 4; i++)
                Assert.Equal(a.ConstructionPhaseSetting[i].PhaseTypeKey, b.ConstructionPhaseSetting[i].PhaseTypeKey);
            Assert.Equal(18, b.DemoPhases[0].Mitigation.Count);
            // Mitigation group 5's measure, switched on before saving, stays on after reopening.
            Assert.True(b.DemoPhases[0].Mitigation[5].Measures[0].MeasureON);
            Assert.Equal(new List<int> { 2009, 2010 }, b.ConstructionCalendar.CalcYears());
            // The calendar alone also round-trips, and its XML meets its schema.
            XmlSerializer serializer = new XmlSerializer(typeof(ConstructionCalendar));
            StringWriter xml = new StringWriter();
            serializer.Serialize(xml, b.ConstructionCalendar);
            XmlReaderSettings validating = new XmlReaderSettings();
            validating.ValidationType = ValidationType.Schema;
            validating.Schemas.Add(ConstructionCalendar.Schema);
            ConstructionCalendar alone = (ConstructionCalendar)serializer.Deserialize(XmlReader.Create(new StringReader(xml.ToString()), validating));
            Assert.Equal(b.ConstructionCalendar.CalcYears(), alone.CalcYears());
            Assert.Equal(b.ConstructionCalendar.GetDictForAGivenYear(2009), alone.GetDictForAGivenYear(2009));
            Output reopened = Calculate(again);
            // Recalculating the reopened project reproduces the row count and a mitigated annual
            // NOX value.
            Assert.Equal(o.ConstructionDaily.Count, reopened.ConstructionDaily.Count);
            Assert.Equal(o.ConstructionAnnualMit[1].InnerNOX, reopened.ConstructionAnnualMit[1].InnerNOX);
        }

        [Fact]
        public void NoPhasesGiveErrorCalculatingYears()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            // A project without phases makes the calculation return false, with this exact
            // LastError text.
            Assert.False(agent.CalculateEmissions(CalcType.Construction));
            Assert.Equal("Error calculating years", agent.LastError);
        }
    }
}
