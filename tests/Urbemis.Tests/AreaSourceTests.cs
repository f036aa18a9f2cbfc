/*
 * Checks the area-source emissions of TestData.MixedProject by recomputing the expected values by
 * hand from the default factors. Run calculates CalcType.Area and fails with the agent's LastError
 * when the calculation returns false. Lists puts the six result lists in a fixed order in which
 * each odd index is the mitigated twin of the even index before it. Near compares values with a
 * relative tolerance. Several tests edit the loaded project and calculate again on the same agent,
 * to show that a change reaches only its own module.
 */
using System;
using System.Collections.Generic;
using Urbemis.BizEntities;
using Urbemis.Constants;
using Urbemis.Services;
using Xunit;

namespace Urbemis.Tests
{
    /// <summary>
    /// Area sources of the mixed project (100 single-family units, 50 apartments, 20,000 sq ft) with
    /// the default file's values.
    /// </summary>
    public class AreaSourceTests
    {
        /// <summary>
        /// Every list must hold its rows in this order, because the tests look up modules by
        /// position.
        /// </summary>
        private static readonly string[] _modules = { "Natural Gas", "Hearth", "Landscape", "Consumer Products", "Architectural Coatings" };

        /// <summary>
        /// The output is read again from LoadedProject after each calculation, so a second Run
        /// returns the latest results.
        /// </summary>
        private static Output Run(ProjectServiceAgent agent)
        {
            Assert.True(agent.CalculateEmissions(CalcType.Area), agent.LastError);
            return agent.LoadedProject.Output;
        }

        /// <summary>Summer, summer mitigated, winter, winter mitigated, annual, annual mitigated.</summary>
        private static List<OutputAreaSourceDetailItem>[] Lists(Output output)
        {
            // Even indexes are unmitigated and odd indexes are mitigated, season by season. The
            // tests rely on k % 2 == 1 meaning "mitigated".
            return new List<OutputAreaSourceDetailItem>[] { output.AreaSummer, output.AreaSummerMit, output.AreaWinter, output.AreaWinterMit, output.AreaAnnual, output.AreaAnnualMit };
        }

        private static void Near(double expected, double? actual)
        {
            // The tolerance is one millionth of the expected value plus 1e-12. An expected 2.475
            // allows about 2.5e-6, an expected 0 allows only 1e-12, and a null actual always
            // fails.
            Assert.True(actual.HasValue && Math.Abs(expected - actual.Value) <= 1e-6 * Math.Abs(expected) + 1e-12, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void MixedProjectFillsFiveModuleRowsPerList()
        {
            Output output = Run(TestData.MixedProject());
            List<OutputAreaSourceDetailItem>[] lists = Lists(output);
            for (int k = 0; k < 6; k++)
            {
                Assert.Equal(5, lists[k].Count);
                for (int m = 0; m < 5; m++)
                {
                    Assert.Equal(_modules[m], lists[k][m].ItemDesc);
                    Assert.True(lists[k][m].ROG.HasValue && lists[k][m].NOX.HasValue && lists[k][m].CO2.HasValue);
                    // With no mitigation on, each mitigated row must be a separate object that
                    // still carries the same ROG as its unmitigated row.
                    if (k % 2 == 1)
                    {
                        Assert.NotSame(lists[k - 1][m], lists[k][m]);
                        Assert.Equal(lists[k - 1][m].ROG, lists[k][m].ROG);
                    }
                }
            }
            foreach (int m in new int[] { 0, 2, 3, 4 })
                Assert.True(output.AreaSummer[m].ROG > 0 && output.AreaAnnual[m].ROG > 0, _modules[m]);
            // Hearth emits only in winter and landscape only in summer. The other modules are
            // positive in both seasons.
            Assert.Equal(0, output.AreaSummer[1].ROG);
            Assert.True(output.AreaWinter[1].ROG > 0);
            Assert.Equal(0, output.AreaWinter[2].ROG);
            // Defaults with no mitigation leave both description lists empty.
            Assert.Empty(output.AreaSummerMitDesc);
            Assert.Empty(output.AreaChangesToDefaults);
        }

        [Fact]
        public void NaturalGasLandscapeAndConsumerFollowTheirFormulas()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            Output output = Run(agent);
            // natural gas: cubic feet a month -> million cubic feet a day x pounds per million cubic feet
            double gasDay = (150 * 6665.0 + 20 * 2900.0) * 12 / 365 / 1000000;
            Near(gasDay * 5.5, output.AreaSummer[0].ROG);
            Near(gasDay * 94, output.AreaWinter[0].NOX);
            // Annual CO2 is the daily pounds times 365 days over 2,000 pounds per ton.
            Near(gasDay * 120000 * 365 / 2000, output.AreaAnnual[0].CO2);
            // landscape: pounds per unit a day in summer only, DaysPerYear a year
            Near(150 * 0.0165, output.AreaSummer[2].ROG);
            // 150 units x 0.0165 = 2.475 pounds a day. Over 180 days that is 445.5 pounds, or
            // 0.22275 tons.
            Near(150 * 0.0165 * 180 / 2000, output.AreaAnnual[2].ROG);
            // consumer products: ROG only, every day of the year
            double consumerDay = 150 * 0.0171 + 20 * 0.0048;
            Near(consumerDay, output.AreaWinter[3].ROG);
            Near(consumerDay * 365 / 2000, output.AreaAnnual[3].ROG);
            Assert.Equal(0, output.AreaSummer[3].NOX);

            // doubling one module's input doubles only that module
            double hearth = output.AreaWinter[1].ROG.Value, coating = output.AreaSummer[4].ROG.Value;
            // Both gas inputs are doubled. Doubling only one would scale the result by less than
            // 2.
            agent.LoadedProject.AreaSource.NaturalGas.ResidentialUse *= 2;
            agent.LoadedProject.AreaSource.NaturalGas.NonResidentialUse *= 2;
            output = Run(agent);
            Near(2 * gasDay * 5.5, output.AreaSummer[0].ROG);
            Near(hearth, output.AreaWinter[1].ROG);
            Near(150 * 0.0165, output.AreaSummer[2].ROG);
            Near(consumerDay, output.AreaSummer[3].ROG);
            Near(coating, output.AreaSummer[4].ROG);
        }

        [Fact]
        public void HearthSpreadsYearTotalsOverDaysOfUseInWinter()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            Output output = Run(agent);
            // tons of wood a year: cords x 3350 / 2000 x units x share; gas: million cubic feet a year
            double stoveTons = 1.48 * 3350 / 2000 * 150 * 0.10, fireplaceTons = 0.22 * 3350 / 2000 * 150 * 0.35;
            double sfGas = 1.5 * 82 * 32000 * 100 * 0.55 / 1020e6, mfGas = 2 * 60 * 25000 * 50 * 0.55 / 1020e6;
            // A weighted ROG factor of 31.8 + 4.5 + 0.2 = 36.5 pounds per ton, with weights that
            // add up to 1.
            double stoveRog = 0.6 * 53 + 0.3 * 15 + 0.1 * 2;
            double fireplaceAndGas = fireplaceTons * 229 / 82 + sfGas * 5.5 / 82 + mfGas * 5.5 / 60;
            // The winter daily value divides each annual pound total by its days of use: 82 for
            // wood and single-family gas, and 60 for multi-family gas.
            Near(stoveTons * stoveRog / 82 + fireplaceAndGas, output.AreaWinter[1].ROG);
            Near((stoveTons * stoveRog + fireplaceTons * 229 + (sfGas + mfGas) * 5.5) / 2000, output.AreaAnnual[1].ROG);
            Assert.Equal(0, output.AreaSummer[1].CO2);

            // no days of use: no stove wood burned and no division by zero
            agent.LoadedProject.AreaSource.WoodStoveStats.WoodStoveUsage = 0;
            output = Run(agent);
            Near(fireplaceAndGas, output.AreaWinter[1].ROG);
        }

        [Fact]
        public void CoatingVocIsDayWeightedAcrossRuleBoundary()
        {
            Output output = Run(TestData.MixedProject());
            // 2010: 150 g/L from Jan 1 to Jul 1 (181 days), 100 g/L from Jul 1 to Dec 31 (183 days)
            double voc = (181 * 150.0 + 183 * 100.0) / 364;
            // (40,500 + 4,000) / 180 ≈ 247.2 gallons, times 3.785 liters, times grams per liter,
            // over 454 grams per pound.
            double pounds = (150 * 270.0 + 20 * 200.0) / 180 * 3.785 * voc / 454;
            Near(pounds / 365, output.AreaSummer[4].ROG);
            Near(pounds / 365, output.AreaWinter[4].ROG);
            Near(pounds / 2000, output.AreaAnnual[4].ROG);
            Assert.Equal(0, output.AreaAnnual[4].NOX);
        }

        /// <summary>
        /// The rows list the module index and whether each season gets a description. Hearth has no
        /// summer line and landscape has no winter line. Consumer products is not tested here, and
        /// the default branch covers module 4.
        /// </summary>
        [Theory]
        [InlineData(0, true, true, true)]
        [InlineData(1, false, true, true)]
        [InlineData(2, true, false, true)]
        [InlineData(4, true, true, true)]
        public void MitigationLowersOnlyItsModuleAndListsItsSeasons(int module, bool summer, bool winter, bool annual)
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            AreaSource area = agent.LoadedProject.AreaSource;
            switch (module)
            {
                case 0: area.NaturalGas.MitigationOn = true; area.NaturalGas.MitigationPercent = 25; break;
                case 1: area.Hearth.MitigationOn = true; area.Hearth.MitigationPercent = 25; break;
                case 2: area.Landscape.MitigationOn = true; area.Landscape.MitigationPercent = 25; break;
                default: area.Coating.MitigationOn = true; area.Coating.MitigationPercent = 25; break;
            }
            Output output = Run(agent);
            List<OutputAreaSourceDetailItem>[] lists = Lists(output);
            for (int k = 0; k < 6; k += 2)
            {
                for (int m = 0; m < 5; m++)
                {
                    // A 25 % reduction leaves 0.75 of the unmitigated value, and only in the
                    // chosen module.
                    double factor = m == module ? 0.75 : 1;
                    Near(lists[k][m].ROG.Value * factor, lists[k + 1][m].ROG);
                    Near(lists[k][m].CO2.Value * factor, lists[k + 1][m].CO2);
                }
            }
            List<OutputAreaSourceMit>[] descs = { output.AreaSummerMitDesc, output.AreaWinterMitDesc, output.AreaAnnualMitDesc };
            bool[] expected = { summer, winter, annual };
            for (int s = 0; s < 3; s++)
            {
                // Exactly one description per season where mitigation applies, worded "<module>:
                // 25% reduction".
                Assert.Equal(expected[s] ? 1 : 0, descs[s].Count);
                if (expected[s])
                    Assert.Equal(_modules[module] + ": 25% reduction", descs[s][0].ItemDesc);
            }
        }

        [Fact]
        public void SwitchedOffModuleGivesZeroRows()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            // Once the module is switched off, its mitigation flag must have no effect: its rows
            // are zero and no description is written.
            Assert.True(agent.ChangeNavChecked(NavAction.AreaLandscape, false, ""));
            agent.LoadedProject.AreaSource.Landscape.MitigationOn = true;
            Output output = Run(agent);
            foreach (List<OutputAreaSourceDetailItem> list in Lists(output))
            {
                Assert.Equal("Landscape", list[2].ItemDesc);
                // ?? 0 accepts either a null value or a zero for the switched-off row.
                Assert.Equal(0, list[2].ROG ?? 0);
                Assert.Equal(0, list[2].CO2 ?? 0);
                // Natural gas stays positive, which shows that only landscape was switched off.
                Assert.True(list[0].CO2 > 0);
            }
            Assert.Empty(output.AreaSummerMitDesc);
            Assert.Empty(output.AreaChangesToDefaults);
        }

        [Fact]
        public void ChangesToDefaultsListsEachChangedInput()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            AreaSource area = agent.LoadedProject.AreaSource;
            // One input changes per module, so the expected lines follow the module order.
            area.NaturalGas.NOX = 100;
            area.Hearth.WoodStoves = 20;
            area.Landscape.MitigationOn = true;
            area.Consumer.NonResidentialROG = 0.01f;
            area.Coating.CoveragePerGallon = 200;
            Output output = Run(agent);
            string[] expected = {
                "Natural gas NOX emission factor changed from 94 pounds per million cubic feet to 100 pounds per million cubic feet",
                "Residential units with wood stoves changed from 10 percent to 20 percent",
                "Landscape mitigation changed from off to on",
                "Consumer products nonresidential ROG changed from " + 0.0048f.ToString() + " pounds per 1000 square feet per day to " + 0.01f.ToString() + " pounds per 1000 square feet per day",
                "Coating coverage changed from 180 square feet per gallon to 200 square feet per gallon" };
            // Checking the count first catches extra lines that the loop below would not notice.
            Assert.Equal(expected.Length, output.AreaChangesToDefaults.Count);
            for (int i = 0; i < expected.Length; i++)
                Assert.Equal(expected[i], output.AreaChangesToDefaults[i].ItemDesc);
        }
    }
}
