/*
 * Runs UrbemisSingleRun against the Sample.urb copied beside the tests and reads the results
 * through its getters, which expose the project's inputs and its area and vehicle output.
 * Make924Run returns an empty string on success and the error text otherwise.
 */
using System;
using System.IO;
using UrbemisRun;
using Xunit;

namespace Urbemis.Tests
{
    /// <summary>
    /// The batch single run on the example's sample project.
    /// </summary>
    public class SingleRunTests
    {
        [Fact]
        public void SampleRunHandsOutAreaAndVehicleResults()
        {
            UrbemisSingleRun run = new UrbemisSingleRun();
            Assert.Equal("", run.Make924Run(Path.Combine(AppContext.BaseDirectory, "Sample.urb"), TestData.DataFolder, 0));
            Assert.Equal("2010", run.GetTargetYear());
            Assert.Equal(120, run.GetSingleFamilyUnits());
            Assert.Equal(new[] { "Strip mall", "Elementary school" }, run.GetLandUseDesc());
            Assert.Equal(new[] { 25.0, 31.95 }, run.GetLandUseSqFt());
            Assert.True(run.GetHearthUnMit() > 0 && run.GetLandscapeUnMit() > 0);
            Assert.True(run.GetWoodStoveUsage() > 0 && run.GetFireplaceUsage() > 0 && run.GetGasFireplaceUsage() > 0);
            double[] unmit = run.GetOpVehTPYUnMit();
            double[] mit = run.GetOpVehTPYMit();
            // Unmitigated vehicle tons per year come as 16 slots. Only the listed slots are
            // checked to be positive, and none of them may rise when mitigated.
            Assert.Equal(16, unmit.Length);
            foreach (int slot in new[] { 0, 1, 2, 3, 6, 9, 10, 11, 15 })
            {
                Assert.True(unmit[slot] > 0, "slot " + slot);
                // The sample switches a residential measure on.
                Assert.True(mit[slot] <= unmit[slot], "slot " + slot);
            }
            // At least slot 10 must drop strictly, so the switched-on measure has an effect.
            Assert.True(mit[10] < unmit[10]);
            Assert.Equal(1, run.GetOpVehMitResCount());
            Assert.Equal(4, run.GetLandUseCount());
            Assert.Equal(4, run.GetTotalTripsMit().Length);
            Assert.Equal(4, run.GetTravelCount());
            Assert.Equal(6.555, run.GetTripRateMit()[1], 6);
            Assert.Equal(8, run.GetVehicleCount());
            Assert.Equal(8, run.GetDiesel().Length);
        }

        [Fact]
        public void MissingProjectFileGivesTheOpenMessage()
        {
            UrbemisSingleRun run = new UrbemisSingleRun();
            string message = run.Make924Run(TestData.TempFile("missing.urb"), TestData.DataFolder, 0);
            // A failed open is reported in the returned text, which names the file, and no land
            // uses are left loaded.
            Assert.StartsWith("The Project File could not be opened.  The error is: ", message);
            Assert.Contains("missing.urb", message);
            Assert.Equal(0, run.GetLandUseCount());
        }
    }
}
