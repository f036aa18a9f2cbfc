/*
 * Holds a project's vehicle-operation inputs and turns them into the operational-emission and
 * report lists of the project's Output. CalcEmissions first clears those lists. It then builds a
 * grams-per-trip rate for each land-use group, season and pollutant from the six trip types, the
 * fleet mix and the season's factor table, and multiplies that rate by each land use's daily
 * trips, once with all trips and once with the share the switched-on trip-reduction measures
 * leave. It ends with travel, fleet and changes-to-defaults rows. The smaller classes below hold
 * year, temperatures, trip types, vehicles and measures, each with an ordered XML read and write.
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
    /// The vehicle-operation inputs of a project.
    /// </summary>
    [Serializable()]
    public class Operational : BizBase, IXmlSerializable
    {
        /// <summary>
        /// The namespace ReadXml checks each element against.
        /// </summary>
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private OperationalYear _operationalYear = new OperationalYear();
        private OperationalTemperatures _temperatures = new OperationalTemperatures();
        private string _urbanRural = string.Empty;
        /// <summary>
        /// CalcEmissions needs one item for each SortNum 0 to 5 and throws when one is missing;
        /// when a SortNum repeats, only the first match is used.
        /// </summary>
        private List<OperationalTripChar> _tripChar = new List<OperationalTripChar>();
        /// <summary>
        /// Order matters: item k is matched to columns 3k, 3k+1 and 3k+2 of each factor line, and
        /// to item k of the default file's fleet in the changes report.
        /// </summary>
        private List<OperationalVehicle> _vehicles = new List<OperationalVehicle>();
        /// <summary>
        /// Applied to land uses with key 8 or below.
        /// </summary>
        private List<OperationalMitigation> _resMitigation = new List<OperationalMitigation>();
        /// <summary>
        /// Applied to every land use with a key above 8.
        /// </summary>
        private List<OperationalMitigation> _nonResMitigation = new List<OperationalMitigation>();
        // The factor-table pollutants; index p of the rate arrays in CalcEmissions.
        private static readonly string[] _pollutants = { "ROG", "NOX", "CO", "SO2", "PM10", "CO2", "PM10Tire", "PM10Brake" };

        public OperationalYear OperationalYear
        {
            get { return _operationalYear; }
            set { _operationalYear = value; }
        }
        public OperationalTemperatures Temperatures
        {
            get { return _temperatures; }
            set { _temperatures = value; }
        }
        public string UrbanRural
        {
            get { return _urbanRural; }
            set { _urbanRural = value; }
        }
        public List<OperationalTripChar> TripChar
        {
            get { return _tripChar; }
            set { _tripChar = value; }
        }
        public List<OperationalVehicle> Vehicles
        {
            get { return _vehicles; }
            set { _vehicles = value; }
        }
        public List<OperationalMitigation> ResMitigation
        {
            get { return _resMitigation; }
            set { _resMitigation = value; }
        }
        public List<OperationalMitigation> NonResMitigation
        {
            get { return _nonResMitigation; }
            set { _nonResMitigation = value; }
        }

        public Operational()
        {
            this.BizObjectState = BizObjectStateEnum.unchanged;
        }

        /// <summary>
        /// Fills the vehicle lists of openedProject.Output; defaultFile gives the baseline of the
        /// changes-to-defaults report. Each land use's trips are split over the three trip types of
        /// its group (residential: home-work, home-shop, home-other; nonresidential: commute,
        /// non-work, customer); a trip adds its length times the running factor and one trip-end
        /// factor. A missing factor table, temperature or line throws.
        /// </summary>
        public void CalcEmissions(Project openedProject, Project defaultFile)
        {
            // Index 0, 1 and 2 of these arrays are summer, winter and annual, the same order as
            // seasons, temps and tables below.
            Output output = openedProject.Output;
            List<OutputOpVehDetailItem>[] detail = { output.OpVehSummer, output.OpVehWinter, output.OpVehAnnual };
            List<OutputOpVehDetailItem>[] detailMit = { output.OpVehSummerMit, output.OpVehWinterMit, output.OpVehAnnualMit };
            List<OutputTextLineItem>[] miscInfo = { output.OpVehSummerMiscInfo, output.OpVehWinterMiscInfo, output.OpVehAnnualMiscInfo };
            // Every list is cleared first, so a second run replaces the results of the first.
            for (int s = 0; s < 3; s++)
            {
                detail[s].Clear();
                detailMit[s].Clear();
                miscInfo[s].Clear();
            }
            // These lists are not per season, so each is cleared once; clearing happens before any
            // check, so a run that throws later leaves them empty.
            output.OpVehLandUse.Clear();
            output.OpVehLandUseMit.Clear();
            output.OpVehTravel.Clear();
            output.OpVehVehicle.Clear();
            output.OpVehMitRes.Clear();
            output.OpVehMitNonRes.Clear();
            output.OpVehChangesToDefaults.Clear();

            // trips[t] is the type with SortNum t, so 0 to 2 are the residential and 3 to 5 the
            // nonresidential types, and t / 3 below gives the group.
            OperationalTripChar[] trips = new OperationalTripChar[6];
            for (int t = 0; t < 6; t++)
            {
                int sortNum = t;
                trips[t] = _tripChar.Find(delegate(OperationalTripChar c) { return c.SortNum == sortNum; });
                if (trips[t] == null)
                    throw new ApplicationException("The trip characteristics have no trip type " + t.ToString() + ".");
            }

            // rate[g, s, p]: grams of pollutant p per trip of a residential (g = 0) or
            // nonresidential (g = 1) land use in season s (summer, winter, annual).
            string[] seasons = { "Summer", "Winter", "Annual" };
            string[] temps = { _temperatures.AmbientSummer, _temperatures.AmbientWinter, _temperatures.AmbientAnnual };
            Emfac[] tables = { openedProject.EmfacSummer, openedProject.EmfacWinter, openedProject.EmfacAnnual };
            double[,,] rate = new double[2, 3, 8];
            for (int s = 0; s < 3; s++)
            {
                // Each of the three season tables must be loaded and must hold the season's
                // temperature exactly as the text is written, or the run stops here.
                if (tables[s] == null)
                    throw new ApplicationException("There are no vehicle emission factors for the year " + _operationalYear.TargetYear + ".");
                if (!tables[s].CheckEmfacTempAvailable(temps[s]))
                    throw new ApplicationException("The " + seasons[s] + " vehicle emission factors of " + _operationalYear.TargetYear +
                        " have no temperature " + temps[s] + ".");
                Dictionary<string, Dictionary<int, string>> factors = tables[s].GetIndividualEmfac(temps[s]);
                for (int t = 0; t < 6; t++)
                {
                    // Home-work and commute trips start cold (540 minutes soak), the others warm (60).
                    int soak = (t == 0 || t == 3) ? 540 : 60;
                    for (int p = 0; p < 8; p++)
                    {
                        // The running part is the trip's length times the T1 factor at the trip's
                        // average speed: 5 miles at a fleet factor of 0.2 grams a mile give 1
                        // gram.
                        double grams = Length(trips[t]) * FleetFactor(factors, "T1:" + _pollutants[p], trips[t].AvgSpeed, temps[s]);
                        // Tire and brake wear (p 6 and 7) come from the running rows only.
                        if (p < 6)
                            grams += FleetFactor(factors, "T2:" + _pollutants[p], soak, temps[s]);
                        // Weighted by the trip type's percent: home-work at 40 percent with 1.5
                        // grams adds 0.6 to the residential rate. The result is an average per
                        // trip only when a group's three percents add to 100.
                        rate[t / 3, s, p] += D(trips[t].PercentTrips) / 100.0 * grams;
                    }
                }
                // The same target year goes into each season's info list.
                AddLine(miscInfo[s], "Analysis Year: " + _operationalYear.TargetYear);
                AddLine(miscInfo[s], "Season: " + seasons[s]);
                AddLine(miscInfo[s], "Temperature (F): " + temps[s]);
            }

            // Worked out once per group before any land use is done. Measures multiply: two
            // switched-on measures of 10 and 20 percent leave 0.9 * 0.8 = 0.72 of the trips, and
            // each adds its line to that group's measure list.
            double[] tripsLeft = { ShareOfTripsLeft(_resMitigation, output.OpVehMitRes), ShareOfTripsLeft(_nonResMitigation, output.OpVehMitNonRes) };
            foreach (LandUse lu in openedProject.LandUses)
            {
                // Key 8 or below is residential (group 0, trip types 0 to 2); any higher key is
                // nonresidential (group 1, trip types 3 to 5).
                int g = lu.LandUseKey <= 8 ? 0 : 1;
                // Example: 50 units at a trip rate of 9.57 give 478.5 trips a day.
                double tripsPerDay = D(lu.TripRate) * D(lu.UnitAmt);
                double milesPerTrip = 0;
                // The group's trip-share-weighted trip length: 40 percent at 10 miles plus 60
                // percent at 5 miles gives 7 miles.
                for (int t = 3 * g; t < 3 * g + 3; t++)
                    milesPerTrip += D(trips[t].PercentTrips) / 100.0 * Length(trips[t]);
                // The unmitigated row uses factor 1; the mitigated row takes the share of trips
                // the group's measures leave.
                output.OpVehLandUse.Add(LandUseRow(lu, 1.0, tripsPerDay, milesPerTrip));
                output.OpVehLandUseMit.Add(LandUseRow(lu, tripsLeft[g], tripsPerDay, milesPerTrip));
                for (int s = 0; s < 3; s++)
                {
                    // Pounds a day in summer and winter, tons a year from the annual table.
                    double scale = (s == 2 ? 365.0 / 2000.0 : 1.0) / 454.0;
                    // Example: 478.5 trips at 10 grams a trip, over 454, gives about 10.54 pounds
                    // a day in summer; the annual row gives 10.54 * 365 / 2000, about 1.92 tons.
                    detail[s].Add(DetailRow(lu.LandUseDesc, tripsPerDay * scale, rate, g, s));
                    detailMit[s].Add(DetailRow(lu.LandUseDesc, tripsPerDay * tripsLeft[g] * scale, rate, g, s));
                }
            }

            string[] travelDesc = { "Urban Trip Length (miles)", "Rural Trip Length (miles)", "Trip Speeds (mph)", "% of Trips" };
            // Four rows, one per quantity, with the six trip types as columns in SortNum order.
            for (int r = 0; r < 4; r++)
            {
                double[] v = new double[6];
                for (int t = 0; t < 6; t++)
                    v[t] = r == 0 ? D(trips[t].LengthUrban) : r == 1 ? D(trips[t].LengthRural) : r == 2 ? trips[t].AvgSpeed : D(trips[t].PercentTrips);
                OutputOpVehTravelItem travel = new OutputOpVehTravelItem();
                travel.ItemDesc = travelDesc[r];
                travel.HomeWork = v[0];
                travel.HomeShop = v[1];
                travel.HomeOther = v[2];
                travel.Commute = v[3];
                travel.NonWork = v[4];
                travel.Customer = v[5];
                output.OpVehTravel.Add(travel);
            }
            // One fleet row per vehicle, in list order, with the values as entered.
            foreach (OperationalVehicle veh in _vehicles)
            {
                OutputOpVehVehicleItem vehicle = new OutputOpVehVehicleItem();
                vehicle.ItemDesc = veh.Description;
                vehicle.PercentType = D(veh.PercentType);
                vehicle.NonCatalyst = D(veh.NonCatalyst);
                vehicle.Catalyst = D(veh.Catalyst);
                vehicle.Diesel = D(veh.Diesel);
                output.OpVehVehicle.Add(vehicle);
            }
            // The default file's Operational gives the before side of each change line and must be
            // set.
            ChangesToDefaults(defaultFile.Operational, output.OpVehChangesToDefaults);
        }

        private double Length(OperationalTripChar trip)
        {
            // Any flag other than "U", an empty one included, takes the rural length.
            return D(_urbanRural == "U" ? trip.LengthUrban : trip.LengthRural);
        }

        /// <summary>
        /// The fleet-weighted factor of one line: each vehicle type's share of the fleet times the
        /// blend of its non-catalyst, catalyst and diesel values (type k at 3k, 3k+1, 3k+2).
        /// </summary>
        private double FleetFactor(Dictionary<string, Dictionary<int, string>> factors, string tableKey, int key, string temp)
        {
            Dictionary<int, string> rows;
            string line;
            // A missing table and a missing row both throw; the table prefix decides whether the
            // message names a speed or a soak time.
            if (!factors.TryGetValue(tableKey, out rows) || !rows.TryGetValue(key, out line))
                throw new ApplicationException("The vehicle emission factors have no " + tableKey + " line for " +
                    (tableKey.StartsWith("T1") ? "speed " + key.ToString() + " mph" : "soak " + key.ToString() + " minutes") +
                    " at temperature " + temp + ".");
            // Only the first 3 * _vehicles.Count values are used; extra columns are ignored.
            string[] v = line.Split(",".ToCharArray());
            if (v.Length < 3 * _vehicles.Count)
                throw new ApplicationException("The vehicle emission factors have fewer vehicle types than the fleet.");
            double sum = 0;
            // Example with one type at 50 percent, split 20, 70 and 10 percent over values 1.0,
            // 0.5 and 2.0: 0.5 * (0.2 + 0.35 + 0.2) = 0.375. With no vehicles the factor is 0.
            for (int k = 0; k < _vehicles.Count; k++)
            {
                OperationalVehicle veh = _vehicles[k];
                sum += D(veh.PercentType) / 100.0 * (D(veh.NonCatalyst) / 100.0 * Parse(v[3 * k]) +
                    D(veh.Catalyst) / 100.0 * Parse(v[3 * k + 1]) + D(veh.Diesel) / 100.0 * Parse(v[3 * k + 2]));
            }
            return sum;
        }

        /// <summary>
        /// The inputs are floats; through decimal they keep the value as typed (10.8, not
        /// 10.800000190734863).
        /// </summary>
        private static double D(float value)
        {
            return (double)(decimal)value;
        }

        private static double Parse(string value)
        {
            // Invariant culture, so a value with a dot decimal reads the same on any machine; a
            // value that is not a number throws FormatException.
            return double.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The share of trips left by the switched-on measures; each adds its line to lines.
        /// </summary>
        private static double ShareOfTripsLeft(List<OperationalMitigation> measures, List<OutputTextLineItem> lines)
        {
            // With no switched-on measure the factor stays 1 and no line is added.
            double factor = 1.0;
            foreach (OperationalMitigation m in measures)
            {
                if (m.MeasureOn)
                {
                    // A 100 percent measure makes the factor 0, so the mitigated rows of that
                    // group come out as zero.
                    factor *= 1.0 - D(m.PercentReduction) / 100.0;
                    AddLine(lines, m.Description + ": " + Num(m.PercentReduction) + " percent fewer trips");
                }
            }
            return factor;
        }

        /// <summary>
        /// factor is 1 for the unmitigated row, else the share of trips the measures leave.
        /// </summary>
        private static OutputOpVehLandUseItem LandUseRow(LandUse lu, double factor, double tripsPerDay, double milesPerTrip)
        {
            OutputOpVehLandUseItem row = new OutputOpVehLandUseItem();
            row.ItemDesc = lu.LandUseDesc;
            row.Acreage = D(lu.Acreage);
            // Trip rate, total trips and VMT are scaled by factor; acreage and units are copied as
            // they are.
            row.TripRate = D(lu.TripRate) * factor;
            row.TripRateUnits = lu.TripRateUnits;
            row.UnitAmt = D(lu.UnitAmt);
            row.TotalTrips = tripsPerDay * factor;
            row.TotalVMT = tripsPerDay * factor * milesPerTrip;
            return row;
        }

        /// <summary>
        /// scale turns grams per trip into the row's unit (trips times the unit conversion).
        /// PM10 is exhaust plus tire and brake wear; PM2.5 takes fixed fractions of each.
        /// </summary>
        private static OutputOpVehDetailItem DetailRow(string desc, double scale, double[,,] rate, int g, int s)
        {
            OutputOpVehDetailItem row = new OutputOpVehDetailItem();
            row.ItemDesc = desc;
            row.ROG = scale * rate[g, s, 0];
            row.NOX = scale * rate[g, s, 1];
            row.CO = scale * rate[g, s, 2];
            row.SO2 = scale * rate[g, s, 3];
            row.PM10 = scale * (rate[g, s, 4] + rate[g, s, 6] + rate[g, s, 7]);
            // Example: exhaust 1, tire 0.2 and brake 0.1 grams give 0.92 + 0.05 + 0.0429 = 1.0129
            // grams before scale.
            row.PM25 = scale * (0.92 * rate[g, s, 4] + 0.25 * rate[g, s, 6] + 0.429 * rate[g, s, 7]);
            // CO2 is index 5 of _pollutants, between PM10 and the wear rows, so its index is not
            // its place in the row.
            row.CO2 = scale * rate[g, s, 5];
            return row;
        }

        private void ChangesToDefaults(Operational defaults, List<OutputTextLineItem> lines)
        {
            // Each call gives AreaSourceRows.AddChange a label, the default value, the project
            // value and a unit suffix.
            AreaSourceRows.AddChange(lines, "Analysis year", defaults.OperationalYear.TargetYear, _operationalYear.TargetYear, "");
            AreaSourceRows.AddChange(lines, "Summer temperature", defaults.Temperatures.AmbientSummer, _temperatures.AmbientSummer, " degrees F");
            AreaSourceRows.AddChange(lines, "Winter temperature", defaults.Temperatures.AmbientWinter, _temperatures.AmbientWinter, " degrees F");
            AreaSourceRows.AddChange(lines, "Annual temperature", defaults.Temperatures.AmbientAnnual, _temperatures.AmbientAnnual, " degrees F");
            // Both sides are turned into words first, so any flag other than "U" counts as rural
            // on both sides.
            AreaSourceRows.AddChange(lines, "Trip lengths", defaults.UrbanRural == "U" ? "urban" : "rural", _urbanRural == "U" ? "urban" : "rural", "");
            foreach (OperationalTripChar trip in _tripChar)
            {
                // Trip types are paired by SortNum, not by position; a type the defaults lack is
                // left out of the report.
                OperationalTripChar d = defaults.TripChar.Find(delegate(OperationalTripChar c) { return c.SortNum == trip.SortNum; });
                if (d == null)
                    continue;
                AreaSourceRows.AddChange(lines, trip.Description + " urban trip length", Num(d.LengthUrban), Num(trip.LengthUrban), " miles");
                AreaSourceRows.AddChange(lines, trip.Description + " rural trip length", Num(d.LengthRural), Num(trip.LengthRural), " miles");
                // AvgSpeed is an int, so it is formatted here rather than with Num.
                AreaSourceRows.AddChange(lines, trip.Description + " average speed", d.AvgSpeed.ToString(CultureInfo.InvariantCulture),
                    trip.AvgSpeed.ToString(CultureInfo.InvariantCulture), " mph");
                AreaSourceRows.AddChange(lines, trip.Description + " share of trips", Num(d.PercentTrips), Num(trip.PercentTrips), " percent");
            }
            // Vehicles are paired by position; items past the end of the shorter list are not
            // reported.
            for (int k = 0; k < _vehicles.Count && k < defaults.Vehicles.Count; k++)
            {
                OperationalVehicle v = _vehicles[k], d = defaults.Vehicles[k];
                AreaSourceRows.AddChange(lines, v.Description + " share of the fleet", Num(d.PercentType), Num(v.PercentType), " percent");
                AreaSourceRows.AddChange(lines, v.Description + " non-catalyst share", Num(d.NonCatalyst), Num(v.NonCatalyst), " percent");
                AreaSourceRows.AddChange(lines, v.Description + " catalyst share", Num(d.Catalyst), Num(v.Catalyst), " percent");
                AreaSourceRows.AddChange(lines, v.Description + " diesel share", Num(d.Diesel), Num(v.Diesel), " percent");
            }
            MeasureChanges(lines, "Residential", _resMitigation, defaults.ResMitigation);
            MeasureChanges(lines, "Nonresidential", _nonResMitigation, defaults.NonResMitigation);
        }

        private static void MeasureChanges(List<OutputTextLineItem> lines, string group, List<OperationalMitigation> measures,
            List<OperationalMitigation> defaults)
        {
            // Measures are also paired by position, each giving an on/off line and a percent line.
            for (int k = 0; k < measures.Count && k < defaults.Count; k++)
            {
                string name = group + " measure \"" + measures[k].Description + "\"";
                AreaSourceRows.AddChange(lines, name, defaults[k].MeasureOn ? "on" : "off", measures[k].MeasureOn ? "on" : "off", "");
                AreaSourceRows.AddChange(lines, name + " trip reduction", Num(defaults[k].PercentReduction), Num(measures[k].PercentReduction), " percent");
            }
        }

        private static void AddLine(List<OutputTextLineItem> lines, string text)
        {
            OutputTextLineItem line = new OutputTextLineItem();
            line.ItemDesc = text;
            lines.Add(line);
        }

        private static string Num(float value)
        {
            // Invariant culture, so report numbers use a dot decimal on any machine.
            return value.ToString(CultureInfo.InvariantCulture);
        }

        #region IXmlSerializable Members
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The caller has the reader on this object's own element; its start and end tags are
        /// consumed here, and the values must come in the order WriteXml writes them.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Items read are appended to the lists already held, so this expects a freshly made
            // object.
            reader.ReadStartElement();
            // OperationalYear and Temperatures may be absent, and then keep their current values;
            // UrbanRural, which follows, must be there.
            if (reader.IsStartElement("OperationalYear", _tns))
            {
                ((IXmlSerializable)_operationalYear).ReadXml(reader);
            }
            if (reader.IsStartElement("Temperatures", _tns))
            {
                ((IXmlSerializable)_temperatures).ReadXml(reader);
            }
            _urbanRural = reader.ReadElementContentAsString("UrbanRural", _tns);
            if (reader.IsStartElement("TripCharCollection", _tns))
            {
                reader.ReadStartElement();
                if (reader.IsStartElement("TripChar", _tns))
                {
                    // Each item's ReadXml consumes its own start and end tags, which moves the
                    // reader on to the next sibling and ends the loop at the collection's end tag.
                    while (reader.IsStartElement("TripChar", _tns))
                    {
                        OperationalTripChar item = new OperationalTripChar();
                        ((IXmlSerializable)item).ReadXml(reader);
                        _tripChar.Add(item);
                    }
                    // Consumes the collection's end tag. An empty collection from WriteXml is
                    // self-closing, and ReadStartElement already moved past it, so this is needed
                    // only when items were read.
                    reader.ReadEndElement();
                }
            }
            if (reader.IsStartElement("VehicleCollection", _tns))
            {
                reader.ReadStartElement();
                if (reader.IsStartElement("Vehicle", _tns))
                {
                    while (reader.IsStartElement("Vehicle", _tns))
                    {
                        OperationalVehicle item = new OperationalVehicle();
                        ((IXmlSerializable)item).ReadXml(reader);
                        _vehicles.Add(item);
                    }
                    reader.ReadEndElement();
                }
            }
            if (reader.IsStartElement("ResMitigationCollection", _tns))
            {
                reader.ReadStartElement();
                if (reader.IsStartElement("Mitigation", _tns))
                {
                    while (reader.IsStartElement("Mitigation", _tns))
                    {
                        OperationalMitigation item = new OperationalMitigation();
                        ((IXmlSerializable)item).ReadXml(reader);
                        _resMitigation.Add(item);
                    }
                    reader.ReadEndElement();
                }
            }
            if (reader.IsStartElement("NonResMitigationCollection", _tns))
            {
                reader.ReadStartElement();
                if (reader.IsStartElement("Mitigation", _tns))
                {
                    while (reader.IsStartElement("Mitigation", _tns))
                    {
                        OperationalMitigation item = new OperationalMitigation();
                        ((IXmlSerializable)item).ReadXml(reader);
                        _nonResMitigation.Add(item);
                    }
                    reader.ReadEndElement();
                }
            }
            // Ends this object's own element after the four collections.
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // The sections are written in the order ReadXml expects them, each item inside its own
            // wrapper element.
            writer.WriteStartElement("OperationalYear");
            ((IXmlSerializable)_operationalYear).WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("Temperatures");
            ((IXmlSerializable)_temperatures).WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("UrbanRural", _tns);
            writer.WriteValue(_urbanRural);
            writer.WriteEndElement();
            writer.WriteStartElement("TripCharCollection");
            foreach (OperationalTripChar item in _tripChar)
            {
                writer.WriteStartElement("TripChar");
                ((IXmlSerializable)item).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("VehicleCollection");
            foreach (OperationalVehicle item in _vehicles)
            {
                writer.WriteStartElement("Vehicle");
                ((IXmlSerializable)item).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("ResMitigationCollection");
            foreach (OperationalMitigation item in _resMitigation)
            {
                writer.WriteStartElement("Mitigation");
                ((IXmlSerializable)item).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("NonResMitigationCollection");
            foreach (OperationalMitigation item in _nonResMitigation)
            {
                writer.WriteStartElement("Mitigation");
                ((IXmlSerializable)item).WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        #endregion
    }

    [Serializable()]
    public class OperationalYear : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        /// <summary>
        /// Kept as text; this class only shows it in messages and compares it in the changes
        /// report.
        /// </summary>
        private string _targetYear = string.Empty;

        public string TargetYear
        {
            get { return _targetYear; }
            set { _targetYear = value; }
        }

        #region IXmlSerializable Members
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The caller has the reader on this object's own element; its start and end tags are
        /// consumed here, and the values must come in the order WriteXml writes them.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            _targetYear = reader.ReadElementContentAsString("TargetYear", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("TargetYear", _tns);
            writer.WriteValue(_targetYear);
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Ambient temperatures, as the factor tables name them.
    /// </summary>
    [Serializable()]
    public class OperationalTemperatures : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        /// <summary>
        /// CalcEmissions looks these up in the factor table by string, so they must match the
        /// file's temperature key exactly as written: "50" and "50.0" are different keys.
        /// </summary>
        private string _ambientSummer = string.Empty;
        private string _ambientWinter = string.Empty;
        private string _ambientAnnual = string.Empty;

        public string AmbientSummer
        {
            get { return _ambientSummer; }
            set { _ambientSummer = value; }
        }
        public string AmbientWinter
        {
            get { return _ambientWinter; }
            set { _ambientWinter = value; }
        }
        public string AmbientAnnual
        {
            get { return _ambientAnnual; }
            set { _ambientAnnual = value; }
        }

        #region IXmlSerializable Members
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The caller has the reader on this object's own element; its start and end tags are
        /// consumed here, and the values must come in the order WriteXml writes them.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            _ambientSummer = reader.ReadElementContentAsString("AmbientSummer", _tns);
            _ambientWinter = reader.ReadElementContentAsString("AmbientWinter", _tns);
            _ambientAnnual = reader.ReadElementContentAsString("AmbientAnnual", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("AmbientSummer", _tns);
            writer.WriteValue(_ambientSummer);
            writer.WriteEndElement();
            writer.WriteStartElement("AmbientWinter", _tns);
            writer.WriteValue(_ambientWinter);
            writer.WriteEndElement();
            writer.WriteStartElement("AmbientAnnual", _tns);
            writer.WriteValue(_ambientAnnual);
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// One trip type (SortNum 0 to 5: home-work, home-shop, home-other, commute, non-work, customer).
    /// </summary>
    [Serializable()]
    public class OperationalTripChar : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        /// <summary>
        /// 0 to 2 are residential and 3 to 5 nonresidential types; CalcEmissions needs each number
        /// present.
        /// </summary>
        private int _sortNum;
        private string _description = string.Empty;
        private float _lengthUrban;
        private float _lengthRural;
        /// <summary>
        /// An int because it is used as the exact speed key of the T1 rows.
        /// </summary>
        private int _avgSpeed;
        /// <summary>
        /// Divided by 100 where it is used, as this type's share of its group's trips.
        /// </summary>
        private float _percentTrips;

        public int SortNum
        {
            get { return _sortNum; }
            set { _sortNum = value; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public float LengthUrban
        {
            get { return _lengthUrban; }
            set { _lengthUrban = value; }
        }
        public float LengthRural
        {
            get { return _lengthRural; }
            set { _lengthRural = value; }
        }
        public int AvgSpeed
        {
            get { return _avgSpeed; }
            set { _avgSpeed = value; }
        }
        public float PercentTrips
        {
            get { return _percentTrips; }
            set { _percentTrips = value; }
        }

        #region IXmlSerializable Members
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The caller has the reader on this object's own element; its start and end tags are
        /// consumed here, and the values must come in the order WriteXml writes them.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            _sortNum = reader.ReadElementContentAsInt("SortNum", _tns);
            _description = reader.ReadElementContentAsString("Description", _tns);
            _lengthUrban = reader.ReadElementContentAsFloat("LengthUrban", _tns);
            _lengthRural = reader.ReadElementContentAsFloat("LengthRural", _tns);
            // Read as an int, so a decimal speed in the file throws.
            _avgSpeed = reader.ReadElementContentAsInt("AvgSpeed", _tns);
            _percentTrips = reader.ReadElementContentAsFloat("PercentTrips", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("SortNum", _tns);
            writer.WriteValue(_sortNum);
            writer.WriteEndElement();
            writer.WriteStartElement("Description", _tns);
            writer.WriteValue(_description);
            writer.WriteEndElement();
            writer.WriteStartElement("LengthUrban", _tns);
            writer.WriteValue(_lengthUrban);
            writer.WriteEndElement();
            writer.WriteStartElement("LengthRural", _tns);
            writer.WriteValue(_lengthRural);
            writer.WriteEndElement();
            writer.WriteStartElement("AvgSpeed", _tns);
            writer.WriteValue(_avgSpeed);
            writer.WriteEndElement();
            writer.WriteStartElement("PercentTrips", _tns);
            writer.WriteValue(_percentTrips);
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// One vehicle type of the fleet, in the factor tables' order: percent of the fleet and its
    /// non-catalyst, catalyst and diesel percents.
    /// </summary>
    [Serializable()]
    public class OperationalVehicle : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _description = string.Empty;
        /// <summary>
        /// Percents, divided by 100 where used; NonCatalyst, Catalyst and Diesel split this type's
        /// share of the fleet.
        /// </summary>
        private float _percentType;
        private float _nonCatalyst;
        private float _catalyst;
        private float _diesel;

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public float PercentType
        {
            get { return _percentType; }
            set { _percentType = value; }
        }
        public float NonCatalyst
        {
            get { return _nonCatalyst; }
            set { _nonCatalyst = value; }
        }
        public float Catalyst
        {
            get { return _catalyst; }
            set { _catalyst = value; }
        }
        public float Diesel
        {
            get { return _diesel; }
            set { _diesel = value; }
        }

        #region IXmlSerializable Members
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The caller has the reader on this object's own element; its start and end tags are
        /// consumed here, and the values must come in the order WriteXml writes them.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            _description = reader.ReadElementContentAsString("Description", _tns);
            _percentType = reader.ReadElementContentAsFloat("PercentType", _tns);
            _nonCatalyst = reader.ReadElementContentAsFloat("NonCatalyst", _tns);
            _catalyst = reader.ReadElementContentAsFloat("Catalyst", _tns);
            _diesel = reader.ReadElementContentAsFloat("Diesel", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Description", _tns);
            writer.WriteValue(_description);
            writer.WriteEndElement();
            writer.WriteStartElement("PercentType", _tns);
            writer.WriteValue(_percentType);
            writer.WriteEndElement();
            writer.WriteStartElement("NonCatalyst", _tns);
            writer.WriteValue(_nonCatalyst);
            writer.WriteEndElement();
            writer.WriteStartElement("Catalyst", _tns);
            writer.WriteValue(_catalyst);
            writer.WriteEndElement();
            writer.WriteStartElement("Diesel", _tns);
            writer.WriteValue(_diesel);
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// One trip-reduction measure: on or off and the percent fewer trips.
    /// </summary>
    [Serializable()]
    public class OperationalMitigation : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _description = string.Empty;
        private bool _measureOn;
        /// <summary>
        /// Percent fewer trips, used only while MeasureOn is true.
        /// </summary>
        private float _percentReduction;

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public bool MeasureOn
        {
            get { return _measureOn; }
            set { _measureOn = value; }
        }
        public float PercentReduction
        {
            get { return _percentReduction; }
            set { _percentReduction = value; }
        }

        #region IXmlSerializable Members
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The caller has the reader on this object's own element; its start and end tags are
        /// consumed here, and the values must come in the order WriteXml writes them.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            _description = reader.ReadElementContentAsString("Description", _tns);
            // Read as an XML Schema boolean, so true, false, 1 and 0 are accepted.
            _measureOn = reader.ReadElementContentAsBoolean("MeasureOn", _tns);
            _percentReduction = reader.ReadElementContentAsFloat("PercentReduction", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Description", _tns);
            writer.WriteValue(_description);
            writer.WriteEndElement();
            writer.WriteStartElement("MeasureOn", _tns);
            writer.WriteValue(_measureOn);
            writer.WriteEndElement();
            writer.WriteStartElement("PercentReduction", _tns);
            writer.WriteValue(_percentReduction);
            writer.WriteEndElement();
        }
        #endregion
    }
}
