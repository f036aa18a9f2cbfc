/*
 * Runs the operational vehicle calculation on the mixed test project and checks its Output lists.
 * These include one row per land use for each season, trip and mileage totals from urban or rural
 * trip lengths, the proportional effect of trip rates and mitigation measures, and the
 * changes-to-defaults lines. Each test edits the loaded project and then calls Run, so the order
 * edit, then run, then read matters.
 */
using System;
using System.Collections.Generic;
using Urbemis.BizEntities;
using Urbemis.Constants;
using Urbemis.Services;
using Xunit;

namespace Urbemis.Tests
{
    public class VehicleTests
    {
        /// <summary>
        /// Fails the test with LastError if the run fails, and otherwise returns the project's
        /// Output for checking.
        /// </summary>
        private static Output Run(ProjectServiceAgent agent)
        {
            Assert.True(agent.CalculateEmissions(CalcType.OpVeh), agent.LastError);
            return agent.LoadedProject.Output;
        }

        [Fact]
        public void DefaultRunFillsEveryListWithARowPerLandUse()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            Run(agent);
            // Running twice checks that a rerun rebuilds the lists instead of appending: each list
            // still holds 3 rows, one per land use, in the order they were added.
            Output output = Run(agent);
            List<OutputOpVehDetailItem>[] details = { output.OpVehSummer, output.OpVehWinter, output.OpVehAnnual,
                output.OpVehSummerMit, output.OpVehWinterMit, output.OpVehAnnualMit };
            foreach (List<OutputOpVehDetailItem> list in details)
            {
                Assert.Equal(3, list.Count);
                Assert.Equal("Strip mall", list[2].ItemDesc);
                Assert.True(list[0].ROG > 0 && list[0].NOX > 0 && list[0].CO > 0 && list[0].SO2 > 0 && list[0].CO2 > 0);
                // PM2.5 is positive but below PM10.
                Assert.True(list[0].PM25 > 0 && list[0].PM25 < list[0].PM10);
            }
            Assert.Equal(3, output.OpVehLandUse.Count);
            Assert.Equal(3, output.OpVehLandUseMit.Count);
            Assert.Equal(4, output.OpVehTravel.Count);
            Assert.Equal(8, output.OpVehVehicle.Count);
            Assert.Equal(3, output.OpVehAnnualMiscInfo.Count);
            Assert.Contains("70", output.OpVehAnnualMiscInfo[2].ItemDesc);
            Assert.Equal(3, output.OpVehSummerMiscInfo.Count);
            Assert.Equal(3, output.OpVehWinterMiscInfo.Count);
            // With no measure on and no input changed, the mitigation and change lists stay empty.
            Assert.Empty(output.OpVehMitRes);
            Assert.Empty(output.OpVehMitNonRes);
            Assert.Empty(output.OpVehChangesToDefaults);
        }

        [Fact]
        public void TripsAndVmtFollowTheUrbanOrRuralLengths()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            OutputOpVehLandUseItem house = Run(agent).OpVehLandUse[0];
            // 100 units x 9.57 trips; 32.9 % x 10.8 + 18 % x 7.3 + 49.1 % x 7.5 = 8.5497 miles a trip.
            Assert.Equal(957.0, house.TotalTrips.Value, 3);
            // 957 trips x 8.5497 miles gives 8182.06 VMT.
            Assert.Equal(8182.06, house.TotalVMT.Value, 1);
            // Strip mall: 20 x 44.32 trips; 5 % x 9.5 + 2.5 % x 7.35 + 92.5 % x 7.35 = 7.4575 miles.
            Assert.Equal(6610.3, Run(agent).OpVehLandUse[2].TotalVMT.Value, 1);

            // "R" switches to rural trip lengths, so trips stay at 957 and only the miles per trip
            // change; the switch is logged as a change to defaults.
            agent.LoadedProject.Operational.UrbanRural = "R";
            OutputOpVehLandUseItem rural = Run(agent).OpVehLandUse[0];
            // 32.9 % x 16.8 + 18 % x 7.1 + 49.1 % x 7.9 = 10.6841 miles a trip.
            Assert.Equal(957.0, rural.TotalTrips.Value, 3);
            // 957 x 10.6841 gives 10224.68 VMT.
            Assert.Equal(10224.68, rural.TotalVMT.Value, 1);
            Assert.Contains(agent.LoadedProject.Output.OpVehChangesToDefaults,
                delegate(OutputTextLineItem l) { return l.ItemDesc == "Trip lengths changed from urban to rural"; });
        }

        [Fact]
        public void DoublingATripRateDoublesOnlyThatLandUse()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            Output output = Run(agent);
            // ToArray keeps the first run's rows, while output is read again after the rerun, so
            // the test expects the same Output object to hold fresh rows.
            OutputOpVehLandUseItem[] lu = output.OpVehLandUse.ToArray();
            OutputOpVehDetailItem[] summer = output.OpVehSummer.ToArray();
            OutputOpVehDetailItem[] annual = output.OpVehAnnual.ToArray();
            // Only the apartments at index 1 get twice the trip rate. Trips, VMT and emissions
            // scale linearly, so that row doubles and the other two stay unchanged.
            agent.LoadedProject.LandUses[1].TripRate *= 2;
            Run(agent);
            for (int i = 0; i < 3; i++)
            {
                double f = i == 1 ? 2.0 : 1.0;
                Assert.Equal(f * lu[i].TotalTrips.Value, output.OpVehLandUse[i].TotalTrips.Value, 6);
                Assert.Equal(f * lu[i].TotalVMT.Value, output.OpVehLandUse[i].TotalVMT.Value, 6);
                Assert.Equal(f * summer[i].NOX.Value, output.OpVehSummer[i].NOX.Value, 9);
                Assert.Equal(f * annual[i].PM10.Value, output.OpVehAnnual[i].PM10.Value, 9);
                Assert.Equal(f * annual[i].CO2.Value, output.OpVehAnnual[i].CO2.Value, 6);
            }
        }

        [Fact]
        public void SwitchedOnMeasureLowersOnlyTheMitigatedListsOfItsGroup()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            // The first non-residential measure is switched on, so residential rows must equal
            // their unmitigated values.
            OperationalMitigation rideShare = agent.LoadedProject.Operational.NonResMitigation[0];
            rideShare.MeasureOn = true;
            Output output = Run(agent);
            Assert.Empty(output.OpVehMitRes);
            Assert.Single(output.OpVehMitNonRes);
            Assert.Contains(rideShare.Description, output.OpVehMitNonRes[0].ItemDesc);
            // left is the share that remains: a 5 % reduction gives 0.95, which then scales the
            // strip mall's trip rate, VMT and emissions.
            double left = 1 - rideShare.PercentReduction / 100.0;
            Assert.Equal(output.OpVehLandUse[0].TotalTrips, output.OpVehLandUseMit[0].TotalTrips);
            Assert.Equal(output.OpVehAnnual[1].ROG, output.OpVehAnnualMit[1].ROG);
            Assert.Equal(left * output.OpVehLandUse[2].TripRate.Value, output.OpVehLandUseMit[2].TripRate.Value, 6);
            Assert.Equal(left * output.OpVehLandUse[2].TotalVMT.Value, output.OpVehLandUseMit[2].TotalVMT.Value, 6);
            Assert.Equal(left * output.OpVehWinter[2].CO.Value, output.OpVehWinterMit[2].CO.Value, 9);
            Assert.Equal(left * output.OpVehAnnual[2].ROG.Value, output.OpVehAnnualMit[2].ROG.Value, 9);
            Assert.Contains(output.OpVehChangesToDefaults, delegate(OutputTextLineItem l)
                { return l.ItemDesc == "Nonresidential measure \"" + rideShare.Description + "\" changed from off to on"; });
        }

        [Fact]
        public void ChangedInputGetsItsChangesToDefaultsLine()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            agent.LoadedProject.Operational.TripChar[0].AvgSpeed = 35;
            Output output = Run(agent);
            // One edited speed yields exactly one line, giving both the default value and the new
            // one.
            Assert.Single(output.OpVehChangesToDefaults);
            Assert.Equal("Home-Work average speed changed from 40 mph to 35 mph", output.OpVehChangesToDefaults[0].ItemDesc);
        }

        [Fact]
        public void TemperatureMissingFromTheTablesFailsNamingIt()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            agent.LoadedProject.Operational.Temperatures.AmbientWinter = "45";
            // A winter temperature missing from the EMFAC tables makes the run fail, and LastError
            // names it.
            Assert.False(agent.CalculateEmissions(CalcType.OpVeh));
            Assert.Contains("45", agent.LastError);
        }
    }
}
