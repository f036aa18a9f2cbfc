/*
 * Runs one saved project through UrbemisSingleRun and prints its results. Main takes the project
 * file and data folder from the arguments, or from the program's own folder when they are missing,
 * and calls Make924Run once. It reads the getters only after the run returns an empty message.
 * Join formats the numeric arrays with invariant culture, so the printed decimals do not depend on
 * the machine's locale.
 */
using System;
using System.Globalization;
using System.IO;
using UrbemisRun;

namespace SingleRun
{
    /// <summary>
    /// Runs one saved project through UrbemisSingleRun.Make924Run and prints what it hands out.
    /// Arguments: [project file] [data folder]; by default the sample project and the Data folder
    /// beside this program.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Each value gets at most four decimals and no trailing zeros: 2.5 prints "2.5", 1.23456
        /// prints "1.2346" and 3 prints "3". An empty array gives an empty string.
        /// </summary>
        static string Join(double[] values)
        {
            string[] text = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
                text[i] = values[i].ToString("0.####", CultureInfo.InvariantCulture);
            return string.Join(", ", text);
        }

        /// <summary>
        /// Returns 0 after a full printout, or 1 when the run reports a message, so a calling
        /// script can tell the two apart.
        /// </summary>
        static int Main(string[] args)
        {
            // AppContext.BaseDirectory is the folder the program runs from, not the current
            // working directory, so the defaults work from any shell location.
            string projectFile = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "Sample.urb");
            string dataFolder = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "Data");
            UrbemisSingleRun run = new UrbemisSingleRun();
            // The message is printed before it is tested, so the "Message:" line appears even when
            // it is empty.
            string message = run.Make924Run(projectFile, dataFolder, 0);
            Console.WriteLine("Message: " + message);
            // A non-empty message ends the program before any getter is called.
            if (message.Length > 0)
                return 1;
            Console.WriteLine("Project: " + run.GetProjectName() + " (" + run.GetProjectFileName() + ")");
            Console.WriteLine("Target year: " + run.GetTargetYear());
            Console.WriteLine("Single-family units: " + run.GetSingleFamilyUnits() + ", multi-family units: " + run.GetMultiFamilyUnits());
            Console.WriteLine("Land uses above key 8 (" + run.GetWaterLandUseCount() + "): " + string.Join("; ", run.GetLandUseDesc()));
            Console.WriteLine("  thousand square feet: " + Join(run.GetLandUseSqFt()));
            Console.WriteLine("Hearth CO2 tons/year: " + run.GetHearthUnMit() + " unmitigated, " + run.GetHearthMit() + " mitigated");
            Console.WriteLine("Landscape CO2 tons/year: " + run.GetLandscapeUnMit() + " unmitigated, " + run.GetLandscapeMit() + " mitigated");
            // The three usage values are put into one array so that Join formats them in the same
            // way as the other number lists.
            Console.WriteLine("Wood stove, fireplace and gas fireplace use: " + Join(new double[] { run.GetWoodStoveUsage(), run.GetFireplaceUsage(), run.GetGasFireplaceUsage() }));
            Console.WriteLine("Vehicle tons/year unmitigated: " + Join(run.GetOpVehTPYUnMit()));
            Console.WriteLine("Vehicle tons/year mitigated:   " + Join(run.GetOpVehTPYMit()));
            Console.WriteLine("Residential measures (" + run.GetOpVehMitResCount() + "): " + string.Join("; ", run.GetOpVehMitRes()));
            Console.WriteLine("Nonresidential measures (" + run.GetOpVehMitNonResCount() + "): " + string.Join("; ", run.GetOpVehMitNonRes()));
            Console.WriteLine("Annual notes (" + run.GetOpVehAnnualMiscCount() + "): " + string.Join("; ", run.GetOpVehAnnualMisc()));
            Console.WriteLine("Land uses (" + run.GetLandUseCount() + "): " + string.Join("; ", run.GetLUDesc()));
            // Units are joined as they come, while amounts and acres go through Join. All three
            // are printed in the same land-use order as the descriptions above.
            Console.WriteLine("  units: " + string.Join(", ", run.GetLUUnits()) + "; amounts: " + Join(run.GetLUUnitsAmt()) + "; acres: " + Join(run.GetLUAcreage()));
            Console.WriteLine("  trip rate: " + Join(run.GetTripRateUnMit()) + " / mitigated " + Join(run.GetTripRateMit()));
            Console.WriteLine("  trips: " + Join(run.GetTotalTripsUnMit()) + " / mitigated " + Join(run.GetTotalTripsMit()));
            Console.WriteLine("  VMT: " + Join(run.GetTotalVMTUnMit()) + " / mitigated " + Join(run.GetTotalVMTMit()));
            Console.WriteLine("Travel (" + run.GetTravelCount() + "): " + string.Join("; ", run.GetTvlDesc()));
            Console.WriteLine("  home-work: " + Join(run.GetHomeWork()) + "; home-shop: " + Join(run.GetHomeShop()) + "; home-other: " + Join(run.GetHomeOther()));
            Console.WriteLine("  commute: " + Join(run.GetCommute()) + "; non-work: " + Join(run.GetNonWork()) + "; customer: " + Join(run.GetCustomer()));
            Console.WriteLine("Vehicles (" + run.GetVehicleCount() + "): " + string.Join("; ", run.GetVehicleDesc()));
            Console.WriteLine("  percent: " + Join(run.GetPercentType()) + "; non-catalyst: " + Join(run.GetNonCatalyst()));
            Console.WriteLine("  catalyst: " + Join(run.GetCatalyst()) + "; diesel: " + Join(run.GetDiesel()));
            return 0;
        }
    }
}
