/*
 * Checks the static helpers the emission calculations rest on: horsepower binning, rounding with
 * fallbacks, work-day counts from phase keys, splitting a phase among coating rules, and
 * converting land use amounts to square feet. Each case feeds fixed inputs and compares exact
 * results, so the numbers in the cases are the expected behaviour.
 */
using System;
using System.Collections.Generic;
using Urbemis.BizEntities;
using Xunit;

namespace Urbemis.Tests
{
    /// <summary>
    /// The helper rules the calculations rest on.
    /// </summary>
    public class RulesTests
    {
        [Theory]
        [InlineData(15f, 15)]
        [InlineData(15.5f, 25)]
        [InlineData(100f, 120)]
        [InlineData(120f, 120)]
        [InlineData(1000f, 1000)]
        [InlineData(1001f, 9999)]
        public void HorsepowerRoundsUpToItsBin(float hp, int bin)
        {
            // Horsepower rounds up to the next bin limit, so 15.5 goes to 25 and 100 to 120. An
            // exact limit stays as it is, and anything over 1000 lands in the 9999 bin.
            Assert.Equal(bin, EmissionCalc.GetMaxHP(hp));
        }

        [Fact]
        public void RoundingFallsBackWhenDecimalCannotHoldTheValue()
        {
            // NaN cannot be rounded, so the given fallback 3 comes back.
            Assert.Equal(3f, DataValidation.CheckSingle(float.NaN, 3f, 1));
            // The midpoint 1.25 rounds to the even digit, giving 1.2.
            Assert.Equal(1.2, DataValidation.CheckDouble(1.25, 0, 1));
            // Infinity does not fit in a decimal, so it is returned unrounded.
            Assert.Equal(double.PositiveInfinity, DataValidation.myRound(double.PositiveInfinity, 2));
            // The result must be exactly 7.0, not the 7.000000000000001 that a plain 0.07 * 100
            // gives in double.
            Assert.Equal(7.0, DataValidation.PercentDoubleDisplay(0.07));
        }

        [Fact]
        public void WorkDaysFollowTheDaysPerWeek()
        {
            // 5 January 2009 is a Monday; the key runs to Friday 30 January.
            Assert.Equal(20, DateCalc.CalcNumDaysFromKey("0105200901302009", 5));
            // Six days a week add the Saturdays 10, 17 and 24 to the 20 weekdays, and seven days
            // add the Sundays as well, for 26.
            Assert.Equal(23, DateCalc.CalcNumDaysFromKey("0105200901302009", 6));
            Assert.Equal(26, DateCalc.CalcNumDaysFromKey("0105200901302009", 7));
            // CalculateBDay gives 4 for Monday 5 to Friday 9 January, one less than a count that
            // includes both ends.
            Assert.Equal(4, DateCalc.CalculateBDay(new DateTime(2009, 1, 5), new DateTime(2009, 1, 9), 5, 0));
        }

        [Fact]
        public void CoatingRulesSplitAPhaseIntoWorkDayPieces()
        {
            List<CoatingRule> rules = new List<CoatingRule>();
            // With no rules, all 20 work days form one piece at the 250 filler value.
            Assert.Equal(new Dictionary<int, float> { { 20, 250f } },
                EmissionCalc.CalcRuleDaysConst(rules, new DateTime(2009, 1, 5), new DateTime(2009, 1, 30), 5));
            CoatingRule early = new CoatingRule();
            early.StartDate = new DateTime(2009, 1, 1);
            early.EndDate = new DateTime(2009, 3, 1);
            early.VocContent = 150;
            CoatingRule late = new CoatingRule();
            late.StartDate = new DateTime(2009, 3, 1);
            late.EndDate = new DateTime(2010, 1, 1);
            late.VocContent = 100;
            rules.Add(late);
            rules.Add(early);
            // Each piece counts both its ends; rules that meet leave no gap for a 250 filler.
            Assert.Equal(new Dictionary<int, float> { { 21, 150f }, { 22, 100f } },
                EmissionCalc.CalcRuleDaysConst(rules, new DateTime(2009, 2, 2), new DateTime(2009, 3, 31), 5));
            // The calendar version subtracts dates: 1 January to 1 March is 59 days and 1 March to
            // 31 December is 305. Adding late before early shows that list order does not matter.
            Assert.Equal(new Dictionary<int, float> { { 59, 150f }, { 305, 100f } },
                EmissionCalc.CalcRuleDays(rules, new DateTime(2009, 1, 1), new DateTime(2009, 12, 31)));
            // A rule listed first but starting after the phase does not hide the earlier ones.
            CoatingRule future = new CoatingRule();
            future.StartDate = new DateTime(2011, 1, 1);
            future.EndDate = new DateTime(2012, 1, 1);
            future.VocContent = 50;
            // Only the early rule covers January 2009, so the whole 20-day phase takes its 150.
            Assert.Equal(new Dictionary<int, float> { { 20, 150f } }, EmissionCalc.CalcRuleDaysConst(
                new List<CoatingRule> { future, early }, new DateTime(2009, 1, 5), new DateTime(2009, 1, 30), 5));
            Assert.Equal(new Dictionary<int, float> { { 58, 150f } }, EmissionCalc.CalcRuleDays(
                new List<CoatingRule> { future, early }, new DateTime(2009, 1, 1), new DateTime(2009, 2, 28)));
        }

        [Theory]
        [InlineData("FT", 2.5f, 20, 2500f)]
        [InlineData("ST", 100f, 10, 7100f)]
        [InlineData("ST", 100f, 15, -999f)]
        [InlineData("AC", 2f, 30, 43560f)]
        [InlineData("PM", 0f, 30, 0f)]
        [InlineData("XX", 1f, 30, -999f)]
        public void SquareFeetDependOnUnitType(string unit, float amount, int key, float squareFeet)
        {
            // FT amounts are thousands of square feet, so 2.5 gives 2500, and ST key 10 gives 71
            // sq ft per student. A result of -999 marks a unit type, or a students key, that has
            // no conversion.
            Assert.Equal(squareFeet, LandUse.CalcSqFt(unit, amount, key));
        }
    }
}
