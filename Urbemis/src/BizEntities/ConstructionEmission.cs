/*
 * Defines the value holders for construction emissions and the helpers that fill one phase's
 * pounds a day by item. Start writes a phase's headings in its first calendar year. AddOffRoad,
 * AddDust, AddOnRoad, AddTrips and AddWorkerTrips each add named items through Add into a pair of
 * dictionaries made by NewDicts. The pair is either two dictionaries or one shared dictionary; Add
 * checks which. With mitigation off, every item is stored once, and reading the mitigated side
 * gives the unmitigated values. ConstructionEmissionItem holds three levels of totals, and
 * ConstructionLandUseAcreage holds one land-use group's sizes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// Pounds a day (or factors) of each pollutant.
    /// </summary>
    [Serializable()]
    public class ConstructionEmission
    {
        /// <summary>
        /// Every field is a plain double that starts at 0, so a new instance is all zeros until
        /// filled; Dust fills only the particulate fields.
        /// </summary>
        private double _rog;
        private double _nox;
        private double _co;
        private double _so2;
        /// <summary>
        /// PM10 is the total. Dust in ConstructionPhaseCalc sets it equal to PM10Dust and leaves
        /// PM10Exhaust at 0.
        /// </summary>
        private double _pm10;
        private double _pm10Dust;
        private double _pm10Exhaust;
        private double _pm25;
        private double _pm25Dust;
        private double _pm25Exhaust;
        private double _co2;

        public double ROG
        {
            get { return _rog; }
            set { _rog = value; }
        }
        public double NOX
        {
            get { return _nox; }
            set { _nox = value; }
        }
        public double CO
        {
            get { return _co; }
            set { _co = value; }
        }
        public double SO2
        {
            get { return _so2; }
            set { _so2 = value; }
        }
        public double PM10
        {
            get { return _pm10; }
            set { _pm10 = value; }
        }
        public double PM10Dust
        {
            get { return _pm10Dust; }
            set { _pm10Dust = value; }
        }
        public double PM10Exhaust
        {
            get { return _pm10Exhaust; }
            set { _pm10Exhaust = value; }
        }
        public double PM25
        {
            get { return _pm25; }
            set { _pm25 = value; }
        }
        public double PM25Dust
        {
            get { return _pm25Dust; }
            set { _pm25Dust = value; }
        }
        public double PM25Exhaust
        {
            get { return _pm25Exhaust; }
            set { _pm25Exhaust = value; }
        }
        public double CO2
        {
            get { return _co2; }
            set { _co2 = value; }
        }

        /// <summary>
        /// Every field is a double, so the member-wise clone shares nothing with this object, and
        /// changing one does not change the other.
        /// </summary>
        public ConstructionEmission ShallowCopy()
        {
            return (ConstructionEmission)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Tons of one item of a phase in one year, with its phase (Middle) and year (Outer) totals.
    /// </summary>
    [Serializable()]
    public class ConstructionEmissionItem
    {
        /// <summary>
        /// Each level below has a description and the same eleven values, so a row carries its
        /// phase and year totals alongside the item's own figures.
        /// </summary>
        private int _year;
        private string _innerDesc;
        private double _innerROG;
        private double _innerNOX;
        private double _innerCO;
        private double _innerSO2;
        private double _innerPM10Total;
        private double _innerPM10Dust;
        private double _innerPM10Exhaust;
        private double _innerPM25Total;
        private double _innerPM25Dust;
        private double _innerPM25Exhaust;
        private double _innerCO2;
        private string _middleDesc;
        private double _middleROG;
        private double _middleNOX;
        private double _middleCO;
        private double _middleSO2;
        private double _middlePM10Total;
        private double _middlePM10Dust;
        private double _middlePM10Exhaust;
        private double _middlePM25Total;
        private double _middlePM25Dust;
        private double _middlePM25Exhaust;
        private double _middleCO2;
        private string _outerDesc;
        private double _outerROG;
        private double _outerNOX;
        private double _outerCO;
        private double _outerSO2;
        private double _outerPM10Total;
        private double _outerPM10Dust;
        private double _outerPM10Exhaust;
        private double _outerPM25Total;
        private double _outerPM25Dust;
        private double _outerPM25Exhaust;
        private double _outerCO2;

        public int Year
        {
            get { return _year; }
            set { _year = value; }
        }
        public string InnerDesc
        {
            get { return _innerDesc; }
            set { _innerDesc = value; }
        }
        public double InnerROG
        {
            get { return _innerROG; }
            set { _innerROG = value; }
        }
        public double InnerNOX
        {
            get { return _innerNOX; }
            set { _innerNOX = value; }
        }
        public double InnerCO
        {
            get { return _innerCO; }
            set { _innerCO = value; }
        }
        public double InnerSO2
        {
            get { return _innerSO2; }
            set { _innerSO2 = value; }
        }
        public double InnerPM10Total
        {
            get { return _innerPM10Total; }
            set { _innerPM10Total = value; }
        }
        public double InnerPM10Dust
        {
            get { return _innerPM10Dust; }
            set { _innerPM10Dust = value; }
        }
        public double InnerPM10Exhaust
        {
            get { return _innerPM10Exhaust; }
            set { _innerPM10Exhaust = value; }
        }
        public double InnerPM25Total
        {
            get { return _innerPM25Total; }
            set { _innerPM25Total = value; }
        }
        public double InnerPM25Dust
        {
            get { return _innerPM25Dust; }
            set { _innerPM25Dust = value; }
        }
        public double InnerPM25Exhaust
        {
            get { return _innerPM25Exhaust; }
            set { _innerPM25Exhaust = value; }
        }
        public double InnerCO2
        {
            get { return _innerCO2; }
            set { _innerCO2 = value; }
        }
        public string MiddleDesc
        {
            get { return _middleDesc; }
            set { _middleDesc = value; }
        }
        public double MiddleROG
        {
            get { return _middleROG; }
            set { _middleROG = value; }
        }
        public double MiddleNOX
        {
            get { return _middleNOX; }
            set { _middleNOX = value; }
        }
        public double MiddleCO
        {
            get { return _middleCO; }
            set { _middleCO = value; }
        }
        public double MiddleSO2
        {
            get { return _middleSO2; }
            set { _middleSO2 = value; }
        }
        public double MiddlePM10Total
        {
            get { return _middlePM10Total; }
            set { _middlePM10Total = value; }
        }
        public double MiddlePM10Dust
        {
            get { return _middlePM10Dust; }
            set { _middlePM10Dust = value; }
        }
        public double MiddlePM10Exhaust
        {
            get { return _middlePM10Exhaust; }
            set { _middlePM10Exhaust = value; }
        }
        public double MiddlePM25Total
        {
            get { return _middlePM25Total; }
            set { _middlePM25Total = value; }
        }
        public double MiddlePM25Dust
        {
            get { return _middlePM25Dust; }
            set { _middlePM25Dust = value; }
        }
        public double MiddlePM25Exhaust
        {
            get { return _middlePM25Exhaust; }
            set { _middlePM25Exhaust = value; }
        }
        public double MiddleCO2
        {
            get { return _middleCO2; }
            set { _middleCO2 = value; }
        }
        public string OuterDesc
        {
            get { return _outerDesc; }
            set { _outerDesc = value; }
        }
        public double OuterROG
        {
            get { return _outerROG; }
            set { _outerROG = value; }
        }
        public double OuterNOX
        {
            get { return _outerNOX; }
            set { _outerNOX = value; }
        }
        public double OuterCO
        {
            get { return _outerCO; }
            set { _outerCO = value; }
        }
        public double OuterSO2
        {
            get { return _outerSO2; }
            set { _outerSO2 = value; }
        }
        public double OuterPM10Total
        {
            get { return _outerPM10Total; }
            set { _outerPM10Total = value; }
        }
        public double OuterPM10Dust
        {
            get { return _outerPM10Dust; }
            set { _outerPM10Dust = value; }
        }
        public double OuterPM10Exhaust
        {
            get { return _outerPM10Exhaust; }
            set { _outerPM10Exhaust = value; }
        }
        public double OuterPM25Total
        {
            get { return _outerPM25Total; }
            set { _outerPM25Total = value; }
        }
        public double OuterPM25Dust
        {
            get { return _outerPM25Dust; }
            set { _outerPM25Dust = value; }
        }
        public double OuterPM25Exhaust
        {
            get { return _outerPM25Exhaust; }
            set { _outerPM25Exhaust = value; }
        }
        public double OuterCO2
        {
            get { return _outerCO2; }
            set { _outerCO2 = value; }
        }
    }

    /// <summary>
    /// Units, square feet and acres of one land-use group, as Construction.SetLanduseData fills them.
    /// </summary>
    [Serializable()]
    public class ConstructionLandUseAcreage
    {
        private int _orderForDisplay;
        private string _description;
        /// <summary>
        /// Sizes of the group as set by Construction.SetLanduseData; this class does no conversion
        /// between units, square feet and acres.
        /// </summary>
        private double _units;
        private double _squareFoot;
        private double _acres;

        public int OrderForDisplay
        {
            get { return _orderForDisplay; }
            set { _orderForDisplay = value; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public double Units
        {
            get { return _units; }
            set { _units = value; }
        }
        public double SquareFoot
        {
            get { return _squareFoot; }
            set { _squareFoot = value; }
        }
        public double Acres
        {
            get { return _acres; }
            set { _acres = value; }
        }
    }

    /// <summary>
    /// What the phases share when they work out their pounds a day by item: the pair of item
    /// dictionaries ([0] unmitigated, [1] mitigated), the description lines of the first calendar
    /// year, off-road exhaust, dust, truck travel and trips.
    /// </summary>
    internal static class ConstructionPhaseCalc
    {
        /// <summary>
        /// The mitigated dictionary is a dictionary of its own only when the phase's mitigation is
        /// on (1); otherwise both entries are the same dictionary.
        /// </summary>
        public static Dictionary<string, ConstructionEmission>[] NewDicts(int mitSetting)
        {
            // Index 0 always has its own dictionary; the setting decides only index 1.
            Dictionary<string, ConstructionEmission>[] dicts = new Dictionary<string, ConstructionEmission>[2];
            dicts[0] = new Dictionary<string, ConstructionEmission>();
            // Only the value 1 gives a separate dictionary. 0 or any other value shares dicts[0],
            // which Add and AddOffRoad test by reference.
            dicts[1] = mitSetting == 1 ? new Dictionary<string, ConstructionEmission>() : dicts[0];
            return dicts;
        }
        public static void Add(Dictionary<string, ConstructionEmission>[] dicts, string item,
            ConstructionEmission unmitigated, ConstructionEmission mitigated)
        {
            // Dictionary.Add throws on a key already present, so each item name can be added only
            // once per pair.
            dicts[0].Add(item, unmitigated);
            // Reference test for a shared pair: in that case mitigated is ignored and may be null,
            // as AddOffRoad passes when mitigation is off.
            if (dicts[1] != dicts[0])
                dicts[1].Add(item, mitigated);
        }
        public static void Describe(List<OutputConstructionTextItem> desc, string text)
        {
            // Appends one line to the caller's list, so lines keep the order of the calls.
            OutputConstructionTextItem item = new OutputConstructionTextItem();
            item.ItemDesc = text;
            desc.Add(item);
        }
        public static string Format(double value)
        {
            // Up to two decimals, trailing zeros dropped, and a point as separator in every
            // culture: 3 prints "3", 12.5 prints "12.5", 0.126 prints "0.13".
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// A total of the phase spread over its work days (both ends counted); 0 without work days.
        /// </summary>
        public static double PerDay(double total, ConstructionPhaseSetting setting)
        {
            // The day count comes from DateCalc, using the phase key and work days a week; this
            // method adds no rounding.
            double days = DateCalc.CalcNumDaysFromKey(setting.PhaseKey, setting.WorkDaysPerWeek);
            // Example: 300 pounds over 60 work days gives 5 a day. Zero or fewer days give 0
            // rather than infinity or NaN from the division.
            return days > 0 ? total / days : 0;
        }
        /// <summary>
        /// In the first calendar year only (returns whether it is): the phase's heading in desc and,
        /// with its mitigation on, the heading and the measures switched on in mitDesc ("OF"
        /// measures under the equipment in use of their row, the others under "Fugitive Dust").
        /// </summary>
        public static bool Start(int year, int startYear, ConstructionPhaseSetting setting, List<ConstructionEquipment> equip,
            List<ConstructionMitigation> mit, List<OutputConstructionTextItem> desc, List<OutputConstructionTextItem> mitDesc, int mitSetting)
        {
            if (year != startYear)
                return false;
            // Dates use the invariant culture, so the slashes and the month-day-year order stay
            // fixed whatever the user's settings.
            string heading = setting.PhaseDesc + " " + setting.StartDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) +
                "-" + setting.EndDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            Describe(desc, heading);
            // Nothing goes to mitDesc when mitigation is off or mit is null; desc has its heading
            // either way.
            if (mitSetting == 1 && mit != null)
            {
                Describe(mitDesc, heading);
                foreach (ConstructionMitigation m in mit)
                {
                    string source = "Fugitive Dust";
                    // An "OF" row is tied to the equipment row with the same OrderForDisplay. When
                    // no such equipment is in use (amount above 0), its measures are skipped and
                    // not described at all. Find takes the first match.
                    if (m.GroupID == "OF")
                    {
                        ConstructionEquipment e = equip.Find(delegate(ConstructionEquipment p)
                            { return p.OrderForDisplay == m.OrderForDisplay && p.EquipmentAmount > 0; });
                        if (e == null)
                            continue;
                        source = e.EquipmentType;
                    }
                    foreach (ConstructionMitMeasure measure in m.Measures)
                    {
                        // Only switched-on measures are listed, each as its source, a colon, its
                        // description, and its three percents in Format's style.
                        if (measure.MeasureON)
                            Describe(mitDesc, source + ": " + measure.Description + " (NOX " + Format(measure.NOX) + "%, PM10 " +
                                Format(measure.PM10) + "%, PM25 " + Format(measure.PM25) + "%)");
                    }
                }
            }
            // True only for the start year, after all its text is written.
            return true;
        }
        /// <summary>
        /// "Off Road Diesel": the default equipment factors for an empty or "DefaultEquipList" named
        /// list, else the named equipment factors; the mitigated side with the phase's "OF" measures.
        /// </summary>
        public static void AddOffRoad(int year, int startYear, ConstructionPhaseSetting setting, List<ConstructionEquipment> equip,
            List<ConstructionMitigation> mit, EquipmentEMS ems, NamedEquipmentEMS namedEMS,
            Dictionary<string, ConstructionEmission>[] dicts, ref List<OutputConstructionTextItem> desc)
        {
            // mitigated stays null unless the pair is separate.
            ConstructionEmission unmitigated, mitigated = null;
            // Mitigation is judged from the dictionary pair, not a setting, so it agrees with what
            // Add will store.
            bool mitOn = dicts[1] != dicts[0];
            // Only the empty string and "DefaultEquipList" pick the default factors; any other
            // name, null included, uses namedEMS.
            if (setting.NamedEquipment == string.Empty || setting.NamedEquipment == "DefaultEquipList")
            {
                // Both branches pass desc by reference and use the same equipment list; only the
                // factor source differs.
                unmitigated = EmissionCalc.CalcOffRoad(year, startYear, equip, ems, ref desc);
                if (mitOn)
                    mitigated = EmissionCalc.CalcOffRoadMit(year, equip, ems, mit);
            }
            else
            {
                unmitigated = EmissionCalc.CalcOffRoad(year, startYear, equip, namedEMS, ref desc);
                if (mitOn)
                    mitigated = EmissionCalc.CalcOffRoadMit(year, equip, namedEMS, mit);
            }
            Add(dicts, "Off Road Diesel", unmitigated, mitigated);
        }
        /// <summary>
        /// "Fugitive Dust" of pm10 pounds a day and its "Demo Dust Avg Daily" of pm10Avg, the
        /// phase's average a day that the annual output takes; PM2.5 dust is 0.208 of PM10 dust.
        /// The measures switched on outside group "OF" cut the mitigated side, compounding.
        /// </summary>
        public static void AddDust(Dictionary<string, ConstructionEmission>[] dicts, double pm10, double pm10Avg,
            List<ConstructionMitigation> mit)
        {
            // Cuts compound: measures of 50% and 20% on PM10 give f10 = 0.5 x 0.8 = 0.4, a 60% cut
            // rather than 70%. With no measure switched on, both factors stay 1.
            double f10 = 1, f25 = 1;
            // mit must not be null here; foreach over null throws NullReferenceException.
            foreach (ConstructionMitigation m in mit)
            {
                // Group OF measures are left out of the dust factors; AddOffRoad hands mit to the
                // off-road calculation instead.
                if (m.GroupID == "OF")
                    continue;
                foreach (ConstructionMitMeasure measure in m.Measures)
                {
                    if (measure.MeasureON)
                    {
                        f10 = f10 * (1 - measure.PM10 / 100.0);
                        f25 = f25 * (1 - measure.PM25 / 100.0);
                    }
                }
            }
            // Both dust items use the same reduction factors. With a shared pair, the mitigated
            // values are built and then ignored by Add.
            Add(dicts, "Fugitive Dust", Dust(pm10, 1, 1), Dust(pm10, f10, f25));
            Add(dicts, "Demo Dust Avg Daily", Dust(pm10Avg, 1, 1), Dust(pm10Avg, f10, f25));
        }
        private static ConstructionEmission Dust(double pm10, double f10, double f25)
        {
            // A new object on each call, so the two sides never share a dust entry.
            ConstructionEmission e = new ConstructionEmission();
            e.PM10Dust = pm10 * f10;
            e.PM10 = e.PM10Dust;
            // PM2.5 comes from the uncut pm10 times its own factor, not from the cut PM10: pm10
            // 10, f10 0.4 and f25 0.5 give PM10 4 and PM2.5 1.04. The other pollutants stay 0.
            e.PM25Dust = 0.208 * pm10 * f25;
            e.PM25 = e.PM25Dust;
            return e;
        }
        /// <summary>
        /// "On Road Diesel": haul or delivery trucks driving milesPerDay on the "OnRoad" factors.
        /// </summary>
        public static void AddOnRoad(bool first, Dictionary<string, ConstructionEmission>[] dicts, List<OutputConstructionTextItem> desc,
            double milesPerDay, Dictionary<string, ConstructionEmission> emissionDict)
        {
            // emissionDict must hold an "OnRoad" entry, or the indexer throws
            // KeyNotFoundException.
            ConstructionEmission e = EmissionCalc.CalcOnRoad(milesPerDay, emissionDict["OnRoad"]);
            // One object goes to both sides, so a later change to either side's entry shows in the
            // other.
            Add(dicts, "On Road Diesel", e, e);
            if (first)
                Describe(desc, "On Road Truck Travel: " + Format(milesPerDay) + " miles a day");
        }
        /// <summary>
        /// An item of trips, the same on both sides, described as tripsPerDay a day.
        /// </summary>
        public static void AddTrips(bool first, Dictionary<string, ConstructionEmission>[] dicts, List<OutputConstructionTextItem> desc,
            string item, double tripsPerDay, ConstructionEmission e)
        {
            // The same object goes on both sides, so trips get no mitigation here, and editing one
            // entry edits the other.
            Add(dicts, item, e, e);
            if (first)
                Describe(desc, item + ": " + Format(tripsPerDay) + " a day");
        }
        /// <summary>
        /// "Worker Trips" of the equipment's crew: 1.25 worker trips a piece of equipment.
        /// </summary>
        public static void AddWorkerTrips(bool first, Dictionary<string, ConstructionEmission>[] dicts, List<OutputConstructionTextItem> desc,
            float tripLength, List<ConstructionEquipment> equip, Dictionary<string, ConstructionEmission> emissionDict)
        {
            double workerTrips = 0;
            foreach (ConstructionEquipment e in equip)
            {
                // Example: equipment amounts 4 and 2 give (4 + 2) x 1.25 = 7.5 worker trips a day.
                // This count is used only in the description text; the pounds come from
                // CalcWorkerTrip.
                workerTrips += e.EquipmentAmount * 1.25;
            }
            // CalcWorkerTrip needs the "Worker" and "Worker2" entries, and its single result goes
            // to both sides through AddTrips.
            AddTrips(first, dicts, desc, "Worker Trips", workerTrips,
                EmissionCalc.CalcWorkerTrip(tripLength, equip, emissionDict["Worker"], emissionDict["Worker2"]));
        }
    }
}
