/*
 * Computes daily construction emissions as ConstructionEmission records. Off-road equipment goes
 * through two CalcOffRoadBase overloads, which sum horsepower-hours times comma-separated factors
 * looked up per horsepower bin from EquipmentEMS or NamedEquipmentEMS. The Mit and plain wrappers
 * decide whether OF mitigation measures reduce NOX and exhaust PM, and whether text lines reach
 * the caller's list. The trip methods scale table records by miles and by trip counts and add the
 * results together. CalcRuleDaysConst and CalcRuleDays split a phase's dates into day-count pieces
 * keyed to the coating VOC content in force, and fill uncovered days with 250.
 */
using System;
using System.Collections.Generic;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// Has only static methods and keeps no state between calls; each result is built in a fresh
    /// ConstructionEmission.
    /// </summary>
    public sealed class EmissionCalc
    {
        /// <summary>
        /// Mitigated run against the per-year table. With startYear 0, text lines are written only
        /// when year is also 0, and they go to a local list that is discarded after the call.
        /// </summary>
        public static ConstructionEmission CalcOffRoadMit(int year, List<ConstructionEquipment> equip,
            EquipmentEMS ems, List<ConstructionMitigation> mit)
        {
            List<OutputConstructionTextItem> outCalcDesc = new List<OutputConstructionTextItem>();

            return CalcOffRoadBase(year, 0, equip, ems, true, mit, ref outCalcDesc);
        }
        /// <summary>
        /// Unmitigated run. The empty mitigation list is never read because mitOn is false. Text
        /// lines are appended to the caller's outDesc only when year equals startYear.
        /// </summary>
        public static ConstructionEmission CalcOffRoad(int year, int startYear, List<ConstructionEquipment> equip,
            EquipmentEMS ems, ref List<OutputConstructionTextItem> outDesc)
        {
            List<ConstructionMitigation> mit = new List<ConstructionMitigation>();

            return CalcOffRoadBase(year, startYear, equip, ems, false, mit, ref outDesc);
        }

        /// <summary>
        /// Sums each pollutant over all equipment with a positive EquipmentAmount; zero or negative
        /// amounts add nothing and get no text line. SO2 is never accumulated here and stays 0 in
        /// the result.
        /// </summary>
        public static ConstructionEmission CalcOffRoadBase(int year, int startYear, List<ConstructionEquipment> equip,
            EquipmentEMS ems, bool mitOn, List<ConstructionMitigation> mit, ref List<OutputConstructionTextItem> outDesc)
        {
            // The heading and per-equipment lines are written only in the start year, so calling
            // once per year yields a single description.
            if (year == startYear)
            {
                OutputConstructionTextItem addDesc = new OutputConstructionTextItem();
                addDesc.ItemDesc = "Off-Road Equipment:";
                outDesc.Add(addDesc);
            }
            double rog = 0;
            double nox = 0;
            double co = 0;
            double so2 = 0;
            double pm10Exhaust = 0;
            double pm25Exhaust = 0;
            double co2 = 0;

            ConstructionEmission retEmis = new ConstructionEmission();
            foreach (ConstructionEquipment veh in equip)
            {
                if (veh.EquipmentAmount > 0)
                {
                    if (year == startYear)
                    {
                        OutputConstructionTextItem addDesc = new OutputConstructionTextItem();
                        // Each value is formatted with its default ToString, so number formatting
                        // follows the current culture.
                        addDesc.ItemDesc = veh.EquipmentAmount.ToString().Trim() + " " +
                            veh.EquipmentType.Trim() + " (" + veh.Horsepower.ToString().Trim() + " hp) operating at a " +
                            veh.LoadFactor.ToString().Trim() + " load factor for " +
                            veh.HoursPerDay.ToString().Trim() + " hours per day";
                        outDesc.Add(addDesc);
                    }
                    // Example: 2 units × 100 hp × 0.5 load × 8 h = 800, and divided by 454 that is
                    // about 1.762. Each table factor is multiplied by this value.
                    double hphr = veh.EquipmentAmount * veh.Horsepower * veh.LoadFactor * veh.HoursPerDay / 454f;
                    // The lookup uses the calendar year, the equipment's OrderForDisplay and its
                    // horsepower rounded up to a bin by GetMaxHP. An empty result adds nothing for
                    // this unit.
                    string EquipEMS = ems.GetIndividualEquipmentEMS(year, veh.OrderForDisplay, GetMaxHP(veh.Horsepower));
                    if (EquipEMS != string.Empty)
                    {
                        string[] pollut = EquipEMS.Split(",".ToCharArray());
                        rog = rog + hphr * Convert.ToDouble(pollut[0]);
                        co = co + hphr * Convert.ToDouble(pollut[2]);
                        co2 = co2 + hphr * Convert.ToDouble(pollut[6]);

                        // Mitigation reduces only NOX and the two exhaust PM totals; ROG, CO and
                        // CO2 were already added unmitigated above.
                        if (mitOn)
                        {
                            double hpOX = hphr;
                            double hpPM10 = hphr;
                            double hpPM25 = hphr;
                            List<ConstructionMitigation> cmList;
                            // Matches entries in group "OF" with the same OrderForDisplay as this
                            // unit. Every matching entry and every switched-on measure in it
                            // applies.
                            cmList = mit.FindAll(delegate(ConstructionMitigation p)
                            { return (p.GroupID == "OF" && p.OrderForDisplay == veh.OrderForDisplay); });
                            foreach (ConstructionMitigation cm in cmList)
                            {
                                foreach (ConstructionMitMeasure cmMit in cm.Measures)
                                {
                                    if (cmMit.MeasureON)
                                    {
                                        // Reductions compound rather than add: measures of 20% and
                                        // 10% leave 0.8 × 0.9 = 0.72 of the base, not 0.70. A
                                        // percentage above 100 makes the factor negative.
                                        hpOX = hpOX * (1 - cmMit.NOX / 100.0);
                                        hpPM10 = hpPM10 * (1 - cmMit.PM10 / 100.0);
                                        hpPM25 = hpPM25 * (1 - cmMit.PM25 / 100.0);
                                    }
                                }
                            }
                            nox = nox + hpOX * Convert.ToDouble(pollut[1]);
                            pm10Exhaust = pm10Exhaust + hpPM10 * Convert.ToDouble(pollut[4]);
                            pm25Exhaust = pm25Exhaust + hpPM25 * Convert.ToDouble(pollut[5]);
                        }
                        else
                        {
                            nox = nox + hphr * Convert.ToDouble(pollut[1]);
                            pm10Exhaust = pm10Exhaust + hphr * Convert.ToDouble(pollut[4]);
                            pm25Exhaust = pm25Exhaust + hphr * Convert.ToDouble(pollut[5]);
                        }


                    }
                }
            }

            retEmis.ROG = rog;
            retEmis.NOX = nox;
            retEmis.CO = co;
            retEmis.SO2 = so2;
            retEmis.PM10Exhaust = pm10Exhaust;
            // The PM10 total is set to exhaust alone; the dust fields are not set here.
            retEmis.PM10 = pm10Exhaust;
            // Only this per-year path scales PM2.5 by 0.92; the named-table overload below stores
            // its sum as is.
            retEmis.PM25Exhaust = .92 * pm25Exhaust;
            retEmis.PM25 = .92 * pm25Exhaust;
            retEmis.CO2 = co2;
            return retEmis;
        }

        /// <summary>
        /// Rounds horsepower up to the next bin bound, with bounds inclusive: 100 gives 120, 120
        /// gives 120, and 1200 gives 9999. A NaN fails every comparison and also gets 9999.
        /// </summary>
        public static int GetMaxHP(float hp)
        {
            if (hp <= 15)
                return 15;
            else if (hp <= 25)
                return 25;
            else if (hp <= 50)
                return 50;
            else if (hp <= 120)
                return 120;
            else if (hp <= 175)
                return 175;
            else if (hp <= 250)
                return 250;
            else if (hp <= 500)
                return 500;
            else if (hp <= 750)
                return 750;
            else if (hp <= 1000)
                return 1000;
            else
                return 9999;
        }

        /// <summary>
        /// Same pair of wrappers as above, but against NamedEquipmentEMS, whose factors depend on
        /// engine age and yearly usage.
        /// </summary>
        public static ConstructionEmission CalcOffRoadMit(int year, List<ConstructionEquipment> equip,
            NamedEquipmentEMS namedEMS, List<ConstructionMitigation> mit)
        {
            List<OutputConstructionTextItem> outCalcDesc = new List<OutputConstructionTextItem>();

            return CalcOffRoadBase(year, 0, equip, namedEMS, true, mit, ref outCalcDesc);
        }
        public static ConstructionEmission CalcOffRoad(int year, int startYear, List<ConstructionEquipment> equip,
            NamedEquipmentEMS namedEMS, ref List<OutputConstructionTextItem> outDesc)
        {
            List<ConstructionMitigation> mit = new List<ConstructionMitigation>();

            return CalcOffRoadBase(year, startYear, equip, namedEMS, false, mit, ref outDesc);
        }
        /// <summary>
        /// Unlike the per-year overload, the factor lookup uses the engine build year rather than
        /// the calendar year. The 454 divisor is applied per pollutant instead of folded into hphr,
        /// and the text line also reports the engine year and usage.
        /// </summary>
        public static ConstructionEmission CalcOffRoadBase(int year, int startYear, List<ConstructionEquipment> equip,
            NamedEquipmentEMS namedEMS, bool mitOn, List<ConstructionMitigation> mit, ref List<OutputConstructionTextItem> outDesc)
        {
            if (year == startYear)
            {
                OutputConstructionTextItem addDesc = new OutputConstructionTextItem();
                addDesc.ItemDesc = "Off-Road Equipment:";
                outDesc.Add(addDesc);
            }
            double rog = 0;
            double nox = 0;
            double co = 0;
            double so2 = 0;
            double pm10Exhaust = 0;
            double pm25Exhaust = 0;
            double co2 = 0;

            ConstructionEmission retEmis = new ConstructionEmission();
            foreach (ConstructionEquipment veh in equip)
            {
                if (veh.EquipmentAmount > 0)
                {
                    // The later of build year and last rebuild year counts as the engine's year; a
                    // rebuild year at or before EquipmentYear is ignored.
                    int yrEngBuilt = veh.EquipmentYear;
                    if (veh.YearLastRebuilt > veh.EquipmentYear) yrEngBuilt = veh.YearLastRebuilt;

                    if (year == startYear)
                    {
                        OutputConstructionTextItem addDesc = new OutputConstructionTextItem();
                        addDesc.ItemDesc = veh.EquipmentAmount.ToString().Trim() + " " +
                            veh.EquipmentType.Trim() + " (" + veh.Horsepower.ToString().Trim() + " hp) operating at a " +
                            veh.LoadFactor.ToString().Trim() + " load factor for " +
                            veh.HoursPerDay.ToString().Trim() + " hours per day; Engine Built/Rebuilt in " +
                            yrEngBuilt.ToString() + " with average useage of "
                            + veh.HoursAfterRebuild.ToString() + " hrs/year";
                        outDesc.Add(addDesc);
                    }

                    double valEMS = 1;
                    // Age is clamped at zero, so an engine built after the calendar year is
                    // treated as new rather than given a negative age.
                    double engineAge = year - yrEngBuilt;
                    if (engineAge <= 0) engineAge = 0;

                    double hphr = veh.EquipmentAmount * veh.Horsepower * veh.LoadFactor * veh.HoursPerDay;
                    // The lookup is keyed only by engine year and horsepower bin, not
                    // OrderForDisplay, though mitigation matching below still uses
                    // OrderForDisplay.
                    string EquipEMS = namedEMS.GetIndividualNamedEquipmentEMS(yrEngBuilt, GetMaxHP(veh.Horsepower));
                    if (EquipEMS != string.Empty)
                    {
                        // Each pollutant uses three consecutive entries, base b, rate r and
                        // multiplier m, giving m × (b + r × HoursAfterRebuild × age). The groups
                        // are ROG 0–2, NOX 3–5, CO 6–8, PM10 12–14, PM2.5 15–17 and CO2 18–20.
                        // Entries 9–11 are not read, and the string needs at least 21 entries.
                        string[] pollut = EquipEMS.Split(",".ToCharArray());
                        // Example: b 0.5, r 0.0001, 1000 hrs/year, age 5 and m 1.1 give 1.1 × (0.5
                        // + 0.0001 × 5000) = 1.1, which is then multiplied by hphr and divided by
                        // 454.
                        valEMS = Convert.ToDouble(pollut[2]) * (Convert.ToDouble(pollut[0])
                            + Convert.ToDouble(pollut[1]) * (veh.HoursAfterRebuild * engineAge));
                        rog = rog + hphr * valEMS / 454;

                        valEMS = Convert.ToDouble(pollut[8]) * (Convert.ToDouble(pollut[6])
                            + Convert.ToDouble(pollut[7]) * (veh.HoursAfterRebuild * engineAge));
                        co = co + hphr * valEMS / 454;

                        valEMS = Convert.ToDouble(pollut[20]) * (Convert.ToDouble(pollut[18])
                            + Convert.ToDouble(pollut[19]) * (veh.HoursAfterRebuild * engineAge));
                        co2 = co2 + hphr * valEMS / 454;

                        // Same compounding reduction as the per-year overload. It scales the
                        // horsepower-hours feeding NOX, PM10 and PM2.5 only.
                        if (mitOn)
                        {
                            double hpOX = hphr;
                            double hpPM10 = hphr;
                            double hpPM25 = hphr;

                            List<ConstructionMitigation> cmList;
                            cmList = mit.FindAll(delegate(ConstructionMitigation p)
                            { return (p.GroupID == "OF" && p.OrderForDisplay == veh.OrderForDisplay); });
                            foreach (ConstructionMitigation cm in cmList)
                            {
                                foreach (ConstructionMitMeasure cmMit in cm.Measures)
                                {
                                    if (cmMit.MeasureON)
                                    {
                                        hpOX = hpOX * (1 - cmMit.NOX / 100.0);
                                        hpPM10 = hpPM10 * (1 - cmMit.PM10 / 100.0);
                                        hpPM25 = hpPM25 * (1 - cmMit.PM25 / 100.0);
                                    }
                                }
                            }

                            valEMS = Convert.ToDouble(pollut[5]) * (Convert.ToDouble(pollut[3])
                                + Convert.ToDouble(pollut[4]) * (veh.HoursAfterRebuild * engineAge));
                            nox = nox + hpOX * valEMS / 454;

                            valEMS = Convert.ToDouble(pollut[14]) * (Convert.ToDouble(pollut[12])
                                + Convert.ToDouble(pollut[13]) * (veh.HoursAfterRebuild * engineAge));
                            pm10Exhaust = pm10Exhaust + hpPM10 * valEMS / 454;

                            valEMS = Convert.ToDouble(pollut[17]) * (Convert.ToDouble(pollut[15])
                                + Convert.ToDouble(pollut[16]) * (veh.HoursAfterRebuild * engineAge));
                            pm25Exhaust = pm25Exhaust + hpPM25 * valEMS / 454;
                        }
                        else
                        {
                            valEMS = Convert.ToDouble(pollut[5]) * (Convert.ToDouble(pollut[3])
                                + Convert.ToDouble(pollut[4]) * (veh.HoursAfterRebuild * engineAge));
                            nox = nox + hphr * valEMS / 454;

                            valEMS = Convert.ToDouble(pollut[14]) * (Convert.ToDouble(pollut[12])
                                + Convert.ToDouble(pollut[13]) * (veh.HoursAfterRebuild * engineAge));
                            pm10Exhaust = pm10Exhaust + hphr * valEMS / 454;

                            valEMS = Convert.ToDouble(pollut[17]) * (Convert.ToDouble(pollut[15])
                                + Convert.ToDouble(pollut[16]) * (veh.HoursAfterRebuild * engineAge));
                            pm25Exhaust = pm25Exhaust + hphr * valEMS / 454;
                        }
                    }
                }
            }

            retEmis.ROG = rog;
            retEmis.NOX = nox;
            retEmis.CO = co;
            retEmis.SO2 = so2;
            retEmis.PM10Exhaust = pm10Exhaust;
            retEmis.PM10 = pm10Exhaust;
            retEmis.PM25Exhaust = pm25Exhaust;
            retEmis.PM25 = pm25Exhaust;
            retEmis.CO2 = co2;
            return retEmis;
        }

        /// <summary>
        /// Scales every pollutant field of the table record by vmt / 454, so a vmt of 908 doubles
        /// each. The arithmetic runs on the object returned by ShallowCopy rather than on
        /// emissionFromTable1 itself.
        /// </summary>
        public static ConstructionEmission CalcOnRoad(double vmt, ConstructionEmission emissionFromTable1)
        {
            double vmtPerday = vmt / 454.0;
            ConstructionEmission retEmis = emissionFromTable1.ShallowCopy();
            retEmis.ROG *= vmtPerday;
            retEmis.NOX *= vmtPerday;
            retEmis.CO *= vmtPerday;
            retEmis.SO2 *= vmtPerday;
            retEmis.PM10 *= vmtPerday;
            retEmis.PM10Dust *= vmtPerday;
            retEmis.PM10Exhaust *= vmtPerday;
            retEmis.PM25 *= vmtPerday;
            retEmis.PM25Dust *= vmtPerday;
            retEmis.PM25Exhaust *= vmtPerday;
            retEmis.CO2 *= vmtPerday;

            return retEmis;
        }

        /// <summary>
        /// The worker count is the sum of EquipmentAmount over the equipment list, so 4 units give
        /// 4 workers.
        /// </summary>
        public static ConstructionEmission CalcWorkerTrip(float workerTripLength, List<ConstructionEquipment> equip,
            ConstructionEmission emissionFromTable1, ConstructionEmission emissionFromTable2)
        {
            float numWorkers = 0;
            foreach (ConstructionEquipment ce in equip)
            {
                numWorkers += ce.EquipmentAmount;
            }

            // Table1 values are scaled by round-trip miles. A length of 10 with 4 workers gives 10
            // × 2 × 4 × 1.25 = 100, divided by 454.
            double vmtPerday = workerTripLength * 2f * numWorkers * 1.25 / 454.0; //assumes 1.25 trips per worker
            ConstructionEmission retEmis = emissionFromTable1.ShallowCopy();
            retEmis.ROG *= vmtPerday;
            retEmis.NOX *= vmtPerday;
            retEmis.CO *= vmtPerday;
            retEmis.SO2 *= vmtPerday;
            retEmis.PM10 *= vmtPerday;
            retEmis.PM10Dust *= vmtPerday;
            retEmis.PM10Exhaust *= vmtPerday;
            retEmis.PM25 *= vmtPerday;
            retEmis.PM25Dust *= vmtPerday;
            retEmis.PM25Exhaust *= vmtPerday;
            retEmis.CO2 *= vmtPerday;

            // Table2 values are scaled by trip count alone, with no length. With 4 workers that is
            // 2 × 4 × 1.25 = 10, divided by 454, and the result is added onto the mileage terms.
            vmtPerday = 2.0 * numWorkers * 1.25 / 454.0;
            retEmis.ROG += vmtPerday * emissionFromTable2.ROG;
            retEmis.NOX += vmtPerday * emissionFromTable2.NOX;
            retEmis.CO += vmtPerday * emissionFromTable2.CO;
            retEmis.SO2 += vmtPerday * emissionFromTable2.SO2;
            retEmis.PM10 += vmtPerday * emissionFromTable2.PM10;
            retEmis.PM10Dust += vmtPerday * emissionFromTable2.PM10Dust;
            retEmis.PM10Exhaust += vmtPerday * emissionFromTable2.PM10Exhaust;
            retEmis.PM25 += vmtPerday * emissionFromTable2.PM25;
            retEmis.PM25Dust += vmtPerday * emissionFromTable2.PM25Dust;
            retEmis.PM25Exhaust += vmtPerday * emissionFromTable2.PM25Exhaust;
            retEmis.CO2 += vmtPerday * emissionFromTable2.CO2;
            return retEmis;
        }
        /// <summary>
        /// Like CalcWorkerTrip, but the trip count is passed in directly and there is no 1.25
        /// factor.
        /// </summary>
        public static ConstructionEmission CalcBldgWorkerTrip(float workerTripLength, double trips,
            ConstructionEmission emissionFromTable1, ConstructionEmission emissionFromTable2)
        {
            // length x 2 x trips gives the miles. The second part uses 2 x trips as the trip count.
            double vmtPerday = workerTripLength * 2.0 * trips / 454.0;
            ConstructionEmission retEmis = emissionFromTable1.ShallowCopy();
            retEmis.ROG *= vmtPerday;
            retEmis.NOX *= vmtPerday;
            retEmis.CO *= vmtPerday;
            retEmis.SO2 *= vmtPerday;
            retEmis.PM10 *= vmtPerday;
            retEmis.PM10Dust *= vmtPerday;
            retEmis.PM10Exhaust *= vmtPerday;
            retEmis.PM25 *= vmtPerday;
            retEmis.PM25Dust *= vmtPerday;
            retEmis.PM25Exhaust *= vmtPerday;
            retEmis.CO2 *= vmtPerday;

            vmtPerday = 2.0 * trips / 454.0;
            retEmis.ROG += vmtPerday * emissionFromTable2.ROG;
            retEmis.NOX += vmtPerday * emissionFromTable2.NOX;
            retEmis.CO += vmtPerday * emissionFromTable2.CO;
            retEmis.SO2 += vmtPerday * emissionFromTable2.SO2;
            retEmis.PM10 += vmtPerday * emissionFromTable2.PM10;
            retEmis.PM10Dust += vmtPerday * emissionFromTable2.PM10Dust;
            retEmis.PM10Exhaust += vmtPerday * emissionFromTable2.PM10Exhaust;
            retEmis.PM25 += vmtPerday * emissionFromTable2.PM25;
            retEmis.PM25Dust += vmtPerday * emissionFromTable2.PM25Dust;
            retEmis.PM25Exhaust += vmtPerday * emissionFromTable2.PM25Exhaust;
            retEmis.CO2 += vmtPerday * emissionFromTable2.CO2;
            return retEmis;
        }
        /// <summary>
        /// Residential, commercial and industrial trips all use commercialTripLength for miles. The
        /// result starts as the residential table1 record scaled by its miles, and the other five
        /// records are added in, each times its own mileage or trip-count factor.
        /// </summary>
        public static ConstructionEmission CalcBldgVendorTrip(float commercialTripLength, double resTrips, double comTrips, double indTrips,
            ConstructionEmission emissionResTable1, ConstructionEmission emissionComTable1, ConstructionEmission emissionIndTable1,
            ConstructionEmission emissionResTable2, ConstructionEmission emissionComTable2, ConstructionEmission emissionIndTable2)
        {
            // Example: a length of 5 and 10 residential trips give vmt1 = 5 × 2 × 10 / 454 ≈
            // 0.220.
            double vmt1 = commercialTripLength * 2.0 * resTrips / 454.0;
            double vmt2 = commercialTripLength * 2.0 * comTrips / 454.0;
            double vmt3 = commercialTripLength * 2.0 * indTrips / 454.0;
            ConstructionEmission retEmis = emissionResTable1.ShallowCopy();
            retEmis.ROG *= vmt1;
            retEmis.NOX *= vmt1;
            retEmis.CO *= vmt1;
            retEmis.SO2 *= vmt1;
            retEmis.PM10 *= vmt1;
            retEmis.PM10Dust *= vmt1;
            retEmis.PM10Exhaust *= vmt1;
            retEmis.PM25 *= vmt1;
            retEmis.PM25Dust *= vmt1;
            retEmis.PM25Exhaust *= vmt1;
            retEmis.CO2 *= vmt1;

            retEmis.ROG += vmt2 * emissionComTable1.ROG;
            retEmis.NOX += vmt2 * emissionComTable1.NOX;
            retEmis.CO += vmt2 * emissionComTable1.CO;
            retEmis.SO2 += vmt2 * emissionComTable1.SO2;
            retEmis.PM10 += vmt2 * emissionComTable1.PM10;
            retEmis.PM10Dust += vmt2 * emissionComTable1.PM10Dust;
            retEmis.PM10Exhaust += vmt2 * emissionComTable1.PM10Exhaust;
            retEmis.PM25 += vmt2 * emissionComTable1.PM25;
            retEmis.PM25Dust += vmt2 * emissionComTable1.PM25Dust;
            retEmis.PM25Exhaust += vmt2 * emissionComTable1.PM25Exhaust;
            retEmis.CO2 += vmt2 * emissionComTable1.CO2;

            retEmis.ROG += vmt3 * emissionIndTable1.ROG;
            retEmis.NOX += vmt3 * emissionIndTable1.NOX;
            retEmis.CO += vmt3 * emissionIndTable1.CO;
            retEmis.SO2 += vmt3 * emissionIndTable1.SO2;
            retEmis.PM10 += vmt3 * emissionIndTable1.PM10;
            retEmis.PM10Dust += vmt3 * emissionIndTable1.PM10Dust;
            retEmis.PM10Exhaust += vmt3 * emissionIndTable1.PM10Exhaust;
            retEmis.PM25 += vmt3 * emissionIndTable1.PM25;
            retEmis.PM25Dust += vmt3 * emissionIndTable1.PM25Dust;
            retEmis.PM25Exhaust += vmt3 * emissionIndTable1.PM25Exhaust;
            retEmis.CO2 += vmt3 * emissionIndTable1.CO2;

            // The three factors are reused for the table2 terms as trip counts without length, so
            // 10 residential trips give 20 / 454 ≈ 0.044.
            vmt1 = 2.0 * resTrips / 454.0;
            vmt2 = 2.0 * comTrips / 454.0;
            vmt3 = 2.0 * indTrips / 454.0;
            retEmis.ROG += vmt1 * emissionResTable2.ROG;
            retEmis.NOX += vmt1 * emissionResTable2.NOX;
            retEmis.CO += vmt1 * emissionResTable2.CO;
            retEmis.SO2 += vmt1 * emissionResTable2.SO2;
            retEmis.PM10 += vmt1 * emissionResTable2.PM10;
            retEmis.PM10Dust += vmt1 * emissionResTable2.PM10Dust;
            retEmis.PM10Exhaust += vmt1 * emissionResTable2.PM10Exhaust;
            retEmis.PM25 += vmt1 * emissionResTable2.PM25;
            retEmis.PM25Dust += vmt1 * emissionResTable2.PM25Dust;
            retEmis.PM25Exhaust += vmt1 * emissionResTable2.PM25Exhaust;
            retEmis.CO2 += vmt1 * emissionResTable2.CO2;


            retEmis.ROG += vmt2 * emissionComTable2.ROG;
            retEmis.NOX += vmt2 * emissionComTable2.NOX;
            retEmis.CO += vmt2 * emissionComTable2.CO;
            retEmis.SO2 += vmt2 * emissionComTable2.SO2;
            retEmis.PM10 += vmt2 * emissionComTable2.PM10;
            retEmis.PM10Dust += vmt2 * emissionComTable2.PM10Dust;
            retEmis.PM10Exhaust += vmt2 * emissionComTable2.PM10Exhaust;
            retEmis.PM25 += vmt2 * emissionComTable2.PM25;
            retEmis.PM25Dust += vmt2 * emissionComTable2.PM25Dust;
            retEmis.PM25Exhaust += vmt2 * emissionComTable2.PM25Exhaust;
            retEmis.CO2 += vmt2 * emissionComTable2.CO2;


            retEmis.ROG += vmt3 * emissionIndTable2.ROG;
            retEmis.NOX += vmt3 * emissionIndTable2.NOX;
            retEmis.CO += vmt3 * emissionIndTable2.CO;
            retEmis.SO2 += vmt3 * emissionIndTable2.SO2;
            retEmis.PM10 += vmt3 * emissionIndTable2.PM10;
            retEmis.PM10Dust += vmt3 * emissionIndTable2.PM10Dust;
            retEmis.PM10Exhaust += vmt3 * emissionIndTable2.PM10Exhaust;
            retEmis.PM25 += vmt3 * emissionIndTable2.PM25;
            retEmis.PM25Dust += vmt3 * emissionIndTable2.PM25Dust;
            retEmis.PM25Exhaust += vmt3 * emissionIndTable2.PM25Exhaust;
            retEmis.CO2 += vmt3 * emissionIndTable2.CO2;
            return retEmis;
        }

        /// <summary>
        /// Splits a phase into consecutive pieces, each a work-day count paired with the VOC
        /// content in force, using 250 wherever no rule covers the days. Because keys are day
        /// counts, two pieces of equal length make Dictionary.Add throw ArgumentException. Each
        /// count is CalculateBDay between the piece's bounds plus one, and adjacent pieces share a
        /// bound date.
        /// </summary>
        public static Dictionary<int, float> CalcRuleDaysConst(List<CoatingRule> rules, DateTime startDate, DateTime endDate, int workDaysPerWeek)
        {
            float maxVOC = 250f;
            int pieceDays;
            int phaseDays;
            double workDays;

            Dictionary<int, float> retValues = new Dictionary<int, float>();
            List<CoatingRule> result = new List<CoatingRule>();

            workDays = DateCalc.CalculateBDay(startDate, endDate, workDaysPerWeek, 0) + 1;
            phaseDays = Convert.ToInt32(workDays);
            // A phase with no rules, or whose earliest rule starts at or after endDate, becomes a
            // single piece of phaseDays at 250.
            if (rules.Count == 0)
            {
                retValues.Add(phaseDays, maxVOC);
                return retValues;
            }

            // Sorts the caller's list in place by StartDate; the gap filling and the walk below
            // depend on this order.
            rules.Sort(delegate(CoatingRule r1, CoatingRule r2) { return r1.StartDate.CompareTo(r2.StartDate); });
            if (rules[0].StartDate >= endDate)
            {
                retValues.Add(phaseDays, maxVOC);
                return retValues;
            }

            // sta tracks the end of the previous rule. Starting it at the first rule's start means
            // the first pass adds no filler.
            DateTime sta = rules[0].StartDate;
            foreach (CoatingRule r in rules)
            {
                // This adds a 250 filler for any gap of work days between the end of one rule and
                // the start of the next.
                workDays = DateCalc.CalculateBDay(sta, r.StartDate, workDaysPerWeek, 0);
                pieceDays = Convert.ToInt32(workDays);
                if (pieceDays > 0)
                {
                    CoatingRule newRule = new CoatingRule();
                    newRule.StartDate = sta;
                    newRule.EndDate = r.StartDate;
                    newRule.VocContent = maxVOC;
                    newRule.GroupID = r.GroupID;
                    result.Add(newRule);
                }
                result.Add(r);
                sta = r.EndDate;
            }
            result.Sort(delegate(CoatingRule r1, CoatingRule r2) { return r1.StartDate.CompareTo(r2.StartDate); });

            //fix the beginning of the phase (first day)
            if (result[0].StartDate > startDate)
            {
                // The lead-in runs from startDate to the first rule's start at 250. If it spans
                // the whole phase, that single piece is returned.
                workDays = DateCalc.CalculateBDay(startDate, result[0].StartDate, workDaysPerWeek, 0) + 1;
                pieceDays = Convert.ToInt32(workDays);

                if (pieceDays >= phaseDays)
                {
                    retValues.Add(phaseDays, maxVOC);
                    return retValues;
                }
                else
                {
                    retValues.Add(pieceDays, maxVOC);
                }
            }
            sta = result[0].StartDate;
            // Each rule is clipped to the phase: its piece starts at the later of startDate and
            // sta, the previous rule's end.
            foreach (CoatingRule r in result)
            {
                //check if the rule end date is great than phase end date
                if (r.EndDate >= endDate)
                {
                    // The phase begins or continues inside a rule that reaches endDate, so its
                    // piece runs to endDate and the method returns.
                    if (startDate > sta)
                    {
                        workDays = DateCalc.CalculateBDay(startDate, endDate, workDaysPerWeek, 0) + 1;
                        pieceDays = Convert.ToInt32(workDays);
                    }
                    else
                    {
                        workDays = DateCalc.CalculateBDay(sta, endDate, workDaysPerWeek, 0) + 1;
                        pieceDays = Convert.ToInt32(workDays);
                    }

                    retValues.Add(pieceDays, r.VocContent);
                    return retValues;
                }
                // Rules ending before the phase starts contribute no piece but still advance sta.
                if (startDate > r.EndDate)
                {
                    sta = r.EndDate;
                    continue;
                }
                else
                {
                    if (startDate > sta)
                    {
                        workDays = DateCalc.CalculateBDay(startDate, r.EndDate, workDaysPerWeek, 0) + 1;
                        pieceDays = Convert.ToInt32(workDays);
                    }
                    else
                    {
                        workDays = DateCalc.CalculateBDay(sta, r.EndDate, workDaysPerWeek, 0) + 1;
                        pieceDays = Convert.ToInt32(workDays);
                    }
                    retValues.Add(pieceDays, r.VocContent);
                    sta = r.EndDate;
                }
            }
            //if the previous state was exhausted and there was still days then add them
            if (result[result.Count - 1].EndDate < endDate)
            {
                // The trailing piece runs from the last rule's end to endDate at 250. It is
                // reached only when no rule reached endDate, since that case returned above.
                workDays = DateCalc.CalculateBDay(result[result.Count - 1].EndDate, endDate, workDaysPerWeek, 0) + 1;
                pieceDays = Convert.ToInt32(workDays);

                if (pieceDays >= phaseDays)
                {
                    retValues.Add(phaseDays, maxVOC);
                    return retValues;
                }
                else
                {
                    retValues.Add(pieceDays, maxVOC);
                }
            }

            return retValues;
        }
        /// <summary>
        /// This is the calendar-day form of CalcRuleDaysConst. TimeSpan.Days leaves out the end
        /// day, so the counts are one lower than the work-day form for the same span.
        /// </summary>
        public static Dictionary<int, float> CalcRuleDays(List<CoatingRule> rules, DateTime startDate, DateTime endDate)
        {
            float maxVOC = 250f;
            int pieceDays;

            Dictionary<int, float> retValues = new Dictionary<int, float>();
            List<CoatingRule> result = new List<CoatingRule>();

            // TimeSpan.Days drops any time-of-day remainder, so 2.9 days counts as 2. Example with
            // days counted from the phase start: day 0 to day 30 gives phaseDays 30. One rule from
            // day 5 to day 20 at VOC 100 yields a 5-day lead-in at 250, a 15-day piece at 100 and
            // a 10-day tail at 250.
            TimeSpan dateDiff = endDate - startDate;
            int phaseDays = dateDiff.Days;
            if (rules.Count == 0)
            {
                retValues.Add(phaseDays, maxVOC);
                return retValues;
            }

            // Sorts the caller's list in place, as in the work-day form.
            rules.Sort(delegate(CoatingRule r1, CoatingRule r2) { return r1.StartDate.CompareTo(r2.StartDate); });
            if (rules[0].StartDate >= endDate)
            {
                retValues.Add(phaseDays, maxVOC);
                return retValues;
            }

            DateTime sta = rules[0].StartDate;
            foreach (CoatingRule r in rules)
            {
                // A rule starting before the previous one ends gives a zero or negative count
                // here, so no filler is added for it.
                dateDiff = (r.StartDate - sta);
                pieceDays = dateDiff.Days;
                if (pieceDays > 0)
                {
                    CoatingRule newRule = new CoatingRule();
                    newRule.StartDate = sta;
                    newRule.EndDate = r.StartDate;
                    newRule.VocContent = maxVOC;
                    newRule.GroupID = r.GroupID;
                    result.Add(newRule);
                }
                result.Add(r);
                sta = r.EndDate;
            }
            result.Sort(delegate(CoatingRule r1, CoatingRule r2) { return r1.StartDate.CompareTo(r2.StartDate); });

            //fix the beginning of the phase (first day)
            if (result[0].StartDate > startDate)
            {
                dateDiff = (result[0].StartDate - startDate);
                pieceDays = dateDiff.Days;

                // A lead-in at least as long as the phase replaces everything with one 250 piece.
                if (pieceDays >= phaseDays)
                {
                    retValues.Add(phaseDays, maxVOC);
                    return retValues;
                }
                else
                {
                    retValues.Add(pieceDays, maxVOC);
                }
            }
            sta = result[0].StartDate;
            foreach (CoatingRule r in result)
            {
                //check if the rule end date is great than phase end date
                if (r.EndDate >= endDate)
                {
                    // Clip to the later of startDate and sta, run to endDate, and stop.
                    if (startDate > sta)
                        dateDiff = endDate - startDate;
                    else
                        dateDiff = endDate - sta;

                    pieceDays = dateDiff.Days;
                    retValues.Add(pieceDays, r.VocContent);
                    return retValues;
                }
                // Skips rules ending before the phase, while still advancing sta.
                if (startDate > r.EndDate)
                {
                    sta = r.EndDate;
                    continue;
                }
                else
                {
                    if (startDate > sta)
                        dateDiff = r.EndDate - startDate;
                    else
                        dateDiff = r.EndDate - sta;

                    pieceDays = dateDiff.Days;
                    retValues.Add(pieceDays, r.VocContent);
                    sta = r.EndDate;
                }
            }
            //if the previous state was exhausted and there was still days then add them
            if (result[result.Count - 1].EndDate < endDate)
            {
                // Tail from the last rule's end to endDate at 250, capped at the whole phase.
                dateDiff = (endDate - result[result.Count - 1].EndDate);
                pieceDays = dateDiff.Days;

                if (pieceDays >= phaseDays)
                {
                    retValues.Add(phaseDays, maxVOC);
                    return retValues;
                }
                else
                {
                    retValues.Add(pieceDays, maxVOC);
                }
            }

            return retValues;
        }
    }
}
