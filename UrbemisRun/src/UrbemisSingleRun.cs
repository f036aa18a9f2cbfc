/*
 * Opens a project file through ProjectServiceAgent, runs the area-source and then the
 * operational-vehicle calculations, and stores the results in fields that the many getter methods
 * return. Make924Run must be called before any getter. Until then the getters return empty
 * strings, zeros and empty arrays, and they return partial values if a stage fails. Area CO2 sums
 * and hearth fuel usages come first, then the unmitigated and mitigated operational sums fill two
 * 16-slot arrays indexed by the byte constants. Row tables are appended to parallel lists that are
 * never cleared, so a second run on the same instance appends after the first run's rows.
 */
using System;
using System.Collections.Generic;

namespace UrbemisRun
{
 public class UrbemisSingleRun
 {
  /// <summary>
  /// Slot indexes into opVehTPY and opVehTPYMit; the highest, 15, is the last slot of the
  /// 16-element arrays.
  /// </summary>
  private const byte iROG = 0;
  private const byte iNOX = 1;
  private const byte iCO = 2;
  private const byte iSO2 = 3;
  private const byte iPM10Dust = 4;
  private const byte iPM10Exhaust = 5;
  private const byte iPM10Total = 6;
  private const byte iPM25Dust = 7;
  private const byte iPM25Exhaust = 8;
  private const byte iPM25Total = 9;
  private const byte iCO2 = 10;
  private const byte iBenzene = 11;
  private const byte iButadiene = 12;
  private const byte iAcetaldehyde = 13;
  private const byte iFormaldehyde = 14;
  private const byte iPM10Diesel = 15;

  /// <summary>
  /// Running sums shared by both operational passes; each pass resets them first, so after a full
  /// run they hold the mitigated sums.
  /// </summary>
  private double ROG;
  private double NOX;
  private double CO;
  private double SO2;
  private double PM10Total;
  private double PM25Total;
  private double CO2;
  /// <summary>
  /// Sums of CO2 over area rows whose description contains "Hearth" or "Landscape", for the
  /// unmitigated and mitigated tables.
  /// </summary>
  private double CO2Hearth;
  private double CO2Landscape;
  private double CO2HearthMit;
  private double CO2LandscapeMit;
  /// <summary>
  /// Set only by CalculateHearthUsages, which Make924Run calls after the area calculation succeeds.
  /// </summary>
  private double woodStoveUsage;
  private double fireplaceUsage;
  private double gasFireplaceUsage;
  private double singleFamilyUnits;
  private double multiFamilyUnits;

  #region Transfer  variables to export
  /// <summary>
  /// GetOpVehTPYUnMit and GetOpVehTPYMit return these arrays themselves, not copies, so a caller's
  /// writes change the stored values.
  /// </summary>
  private double[] opVehTPY = new double[16];
  private double[] opVehTPYMit = new double[16];
  private double zeroAmt = 0.00;
  private string targetYear = String.Empty;
  private string projectName = String.Empty;
  private string projectFileName = String.Empty;

  /// <summary>
  /// Parallel lists with one entry per land use whose key is above 8, holding square feet in
  /// thousands and the description.
  /// </summary>
  private List<double> landUseSqFt = new List<double>();
  private List<string> landUseDesc = new List<string>();
  private List<string> opVehMitRes = new List<string>();
  private List<string> opVehMitNonRes = new List<string>();
  private List<string> opVehAnnualMisc = new List<string>();

  /// <summary>
  /// Parallel lists for OpVehLandUse rows; the three mitigated lists are filled by a separate loop
  /// over OpVehLandUseMit, so their length follows that collection.
  /// </summary>
  private List<string> luItemDesc = new List<string>();
  private List<double> luAcreage = new List<double>();
  private List<double> luTripRateUnMit = new List<double>();
  private List<double> luTripRateMit = new List<double>();
  private List<string> luTripRateUnits = new List<string>();
  private List<double> luUnitAmt = new List<double>();
  private List<double> luTotalTripsUnMit = new List<double>();
  private List<double> luTotalTripsMit = new List<double>();
  private List<double> luTotalVMTMit = new List<double>();
  private List<double> luTotalVMTUnMit = new List<double>();

  /// <summary>
  /// One element per OpVehTravel row in each list, with -1.0 where a column has no value.
  /// </summary>
  private List<string> tvlItemDesc = new List<string>();
  private List<double> tvlHomeWork = new List<double>();
  private List<double> tvlHomeShop = new List<double>();
  private List<double> tvlHomeOther = new List<double>();
  private List<double> tvlCommute = new List<double>();
  private List<double> tvlNonWork = new List<double>();
  private List<double> tvlCustomer = new List<double>();

  /// <summary>
  /// One element per OpVehVehicle row; the numeric lists get the raw values with no -1.0 marker.
  /// </summary>
  private List<string> vehItemDesc = new List<string>();
  private List<double> vehPercentType = new List<double>();
  private List<double> vehCatalyst = new List<double>();
  private List<double> vehNonCatalyst = new List<double>();
  private List<double> vehDiesel = new List<double>();
  #endregion group

  /// <summary>
  /// Converts value to T with Convert.ChangeType; for a Nullable&lt;U&gt; target, a null value
  /// gives null and anything else is converted to U. Example: ChangeType&lt;int?&gt;("5") gives 5,
  /// and ChangeType&lt;int?&gt;(null) gives null.
  /// </summary>
  public static T ChangeType<T>(object value)
  {
   var t = typeof(T);

   if (t.IsGenericType && t.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
   {
    if (value == null)
     return default(T);

    t = Nullable.GetUnderlyingType(t);
   }

   return (T) Convert.ChangeType(value, t);
  }

  /// <summary>
  /// Returns an empty string when every stage ran, otherwise a message naming the stage that
  /// stopped. Only an LPSwitch of 1 changes the loaded project.
  /// </summary>
  public string Make924Run(string urbFileName, string dataFileLocation, int LPSwitch)
  {
   string openProjErrMsg = String.Empty; 
   string retMsg = String.Empty;
   Urbemis.Services.ProjectServiceAgent proSvcAgent = new Urbemis.Services.ProjectServiceAgent();
   // Every slot is cleared here, so a failed stage leaves no earlier run's values.
   for (int i = 0; i < 16; i++)
   {
    opVehTPY[i] = 0.00;
    opVehTPYMit[i] = 0.00;
   }

   // The open is tried a second time after a first failure; only the second failure's LastError is
   // kept.
   if (!proSvcAgent.OpenProject(urbFileName, dataFileLocation))
   {
    if (!proSvcAgent.OpenProject(urbFileName, dataFileLocation))
    {
     openProjErrMsg = proSvcAgent.LastError;
    }
   }

   if(openProjErrMsg.Length != 0)
   {
    retMsg = "The Project File could not be opened.  The error is: " + openProjErrMsg;
   }
   else
   {
    try
    {
     // Any value other than 1 leaves the project's own LPSwitch setting as loaded.
     if (LPSwitch == 1)
     {
      proSvcAgent.LoadedProject.LPSwitch = 1;
      
     }

     targetYear = proSvcAgent.LoadedProject.Operational.OperationalYear.TargetYear;
     projectName = proSvcAgent.LoadedProject.ProjectName;
     projectFileName = proSvcAgent.LoadedProject.ProjectFileName;
     // Runs before the unit counts and the land-use loop read from the project.
     proSvcAgent.LoadedProject.CalcLandUseTotals(true);
     singleFamilyUnits = proSvcAgent.LoadedProject.SingleFamilyUnits;
     multiFamilyUnits = proSvcAgent.LoadedProject.MultiFamilyUnits;

     foreach (Urbemis.BizEntities.LandUse row in proSvcAgent.LoadedProject.LandUses)
     {
         // Land uses with key 8 or lower are skipped. CalcSqFt is divided by 1000, so a 25,000 sq
         // ft use is stored as 25.0.
         if (row.LandUseKey > 8)
         {
             landUseSqFt.Add(CalcSqFt(row.UnitTypeID, row.UnitAmt, row.LandUseKey) / 1000.00);
             landUseDesc.Add(row.LandUseDesc);
         }
     }

     // The operational calculation is tried only if this one succeeds; otherwise opVehTPY and
     // opVehTPYMit keep the zeros set above.
     if (proSvcAgent.CalculateEmissions(Urbemis.Constants.CalcType.Area))
     {
      CO2Hearth = 0.00;
      CO2Landscape = 0.00;
      foreach(Urbemis.BizEntities.OutputAreaSourceDetailItem row in proSvcAgent.LoadedProject.Output.AreaAnnual)
      {
       // Contains is case-sensitive. A description that holds both words adds its CO2 to both
       // sums, and rows with null CO2 add nothing.
       if (row.ItemDesc.Contains("Hearth"))
       {
        if (row.CO2.HasValue) CO2Hearth += row.CO2.Value;
       }

       if (row.ItemDesc.Contains("Landscape"))
       {
        if (row.CO2.HasValue) CO2Landscape += row.CO2.Value;
       }
      }

      // Rounding is applied to the finished sum, not to each row.
      CO2Hearth = Urbemis.BizEntities.DataValidation.myRound(CO2Hearth, 2);
      CO2Landscape = Urbemis.BizEntities.DataValidation.myRound(CO2Landscape, 2);

      CO2HearthMit = 0.00;
      CO2LandscapeMit = 0.00;
      foreach (Urbemis.BizEntities.OutputAreaSourceDetailItem row in proSvcAgent.LoadedProject.Output.AreaAnnualMit)
      {
       if (row.ItemDesc.Contains("Hearth"))
       {
        if (row.CO2.HasValue) CO2HearthMit += row.CO2.Value;
       }

       if (row.ItemDesc.Contains("Landscape"))
       {
        if (row.CO2.HasValue) CO2LandscapeMit += row.CO2.Value;
       }
      }

      CO2HearthMit = Urbemis.BizEntities.DataValidation.myRound(CO2HearthMit, 2);
      CO2LandscapeMit = Urbemis.BizEntities.DataValidation.myRound(CO2LandscapeMit, 2);
     
      // Reads wood stove, fireplace and gas fireplace settings from the loaded project into the
      // usage fields.
      CalculateHearthUsages(proSvcAgent.LoadedProject);
      if (proSvcAgent.CalculateEmissions(Urbemis.Constants.CalcType.OpVeh))
      {
       // Reset here so the unmitigated sums start from zero.
       ROG = 0.00;
       NOX = 0.00;
       CO = 0.00;
       SO2 = 0.00;
       PM10Total = 0.00;
       PM25Total = 0.00;
       CO2 = 0.00;

       foreach (Urbemis.BizEntities.OutputOpVehDetailItem row in proSvcAgent.LoadedProject.Output.OpVehAnnual)
       {
        if (row.ROG.HasValue) ROG += row.ROG.Value;
        if (row.NOX.HasValue) NOX += row.NOX.Value;
        if (row.CO.HasValue) CO += row.CO.Value;
        if (row.SO2.HasValue) SO2 += row.SO2.Value;
        if (row.PM10.HasValue) PM10Total += row.PM10.Value;
        if (row.PM25.HasValue) PM25Total += row.PM25.Value;
        if (row.CO2.HasValue) CO2 += row.CO2.Value;
       }

       // The dust and exhaust PM slots are always exported as zero, and only the totals are filled.
       opVehTPY[iROG] = Urbemis.BizEntities.DataValidation.myRound(ROG, 2);
       opVehTPY[iNOX] = Urbemis.BizEntities.DataValidation.myRound(NOX, 2);
       opVehTPY[iCO] = Urbemis.BizEntities.DataValidation.myRound(CO, 2);
       opVehTPY[iSO2] = Urbemis.BizEntities.DataValidation.myRound(SO2, 2);
       opVehTPY[iPM10Dust] = zeroAmt;
       opVehTPY[iPM10Exhaust] = zeroAmt;
       opVehTPY[iPM10Total] = Urbemis.BizEntities.DataValidation.myRound(PM10Total, 2);
       opVehTPY[iPM25Dust] = zeroAmt;
       opVehTPY[iPM25Exhaust] = zeroAmt;
       opVehTPY[iPM25Total] = Urbemis.BizEntities.DataValidation.myRound(PM25Total, 2);
       opVehTPY[iCO2] = Urbemis.BizEntities.DataValidation.myRound(CO2, 2);
       // The four toxics are fixed fractions of the unrounded ROG sum, rounded after scaling.
       // Example: ROG 10.0 gives benzene 0.20 and butadiene 0.04.
       opVehTPY[iBenzene] = Urbemis.BizEntities.DataValidation.myRound(ROG * 0.020, 2);
       opVehTPY[iButadiene] = Urbemis.BizEntities.DataValidation.myRound(ROG * 0.004, 2);
       opVehTPY[iAcetaldehyde] = Urbemis.BizEntities.DataValidation.myRound(ROG * 0.007, 2);
       opVehTPY[iFormaldehyde] = Urbemis.BizEntities.DataValidation.myRound(ROG * 0.018, 2);
       // Diesel PM10 is a fixed fraction of the unrounded PM10 sum: 10.0 gives 3.90137, stored as
       // 3.90.
       opVehTPY[iPM10Diesel] = Urbemis.BizEntities.DataValidation.myRound(PM10Total * 0.390137, 2);

       // The same scalars are reused for the mitigated pass, so the unmitigated sums must already
       // be copied into opVehTPY by this point.
       ROG = 0.00;
       NOX = 0.00;
       CO = 0.00;
       SO2 = 0.00;
       PM10Total = 0.00;
       PM25Total = 0.00;
       CO2 = 0.00;

       foreach (Urbemis.BizEntities.OutputOpVehDetailItem row in proSvcAgent.LoadedProject.Output.OpVehAnnualMit)
       {
        if (row.ROG.HasValue) ROG += row.ROG.Value;
        if (row.NOX.HasValue) NOX += row.NOX.Value;
        if (row.CO.HasValue) CO += row.CO.Value;
        if (row.SO2.HasValue) SO2 += row.SO2.Value;
        if (row.PM10.HasValue) PM10Total += row.PM10.Value;
        if (row.PM25.HasValue) PM25Total += row.PM25.Value;
        if (row.CO2.HasValue) CO2 += row.CO2.Value;
       }

       opVehTPYMit[iROG] = Urbemis.BizEntities.DataValidation.myRound(ROG, 2);
       opVehTPYMit[iNOX] = Urbemis.BizEntities.DataValidation.myRound(NOX, 2);
       opVehTPYMit[iCO] = Urbemis.BizEntities.DataValidation.myRound(CO, 2);
       opVehTPYMit[iSO2] = Urbemis.BizEntities.DataValidation.myRound(SO2, 2);
       opVehTPYMit[iPM10Dust] = zeroAmt;
       opVehTPYMit[iPM10Exhaust] = zeroAmt;
       opVehTPYMit[iPM10Total] = Urbemis.BizEntities.DataValidation.myRound(PM10Total, 2);
       opVehTPYMit[iPM25Dust] = zeroAmt;
       opVehTPYMit[iPM25Exhaust] = zeroAmt;
       opVehTPYMit[iPM25Total] = Urbemis.BizEntities.DataValidation.myRound(PM25Total, 2);
       opVehTPYMit[iCO2] = Urbemis.BizEntities.DataValidation.myRound(CO2, 2);
       opVehTPYMit[iBenzene] = Urbemis.BizEntities.DataValidation.myRound(ROG * 0.020, 2);
       opVehTPYMit[iButadiene] = Urbemis.BizEntities.DataValidation.myRound(ROG * 0.004, 2);
       opVehTPYMit[iAcetaldehyde] = Urbemis.BizEntities.DataValidation.myRound(ROG * 0.007, 2);
       opVehTPYMit[iFormaldehyde] = Urbemis.BizEntities.DataValidation.myRound(ROG * 0.018, 2);
       opVehTPYMit[iPM10Diesel] = Urbemis.BizEntities.DataValidation.myRound(PM10Total * 0.390137, 2);

       // Text lines are copied in collection order; GetOpVehMitResCount reports how many.
       foreach (Urbemis.BizEntities.OutputTextLineItem row in proSvcAgent.LoadedProject.Output.OpVehMitRes)
       {
        opVehMitRes.Add(row.ItemDesc);
       }

       foreach (Urbemis.BizEntities.OutputTextLineItem row in proSvcAgent.LoadedProject.Output.OpVehMitNonRes)
       {
        opVehMitNonRes.Add(row.ItemDesc);
       }

       foreach (Urbemis.BizEntities.OutputTextLineItem row in proSvcAgent.LoadedProject.Output.OpVehAnnualMiscInfo)
       {
        opVehAnnualMisc.Add(row.ItemDesc);
       }

       // Nullable columns get -1.0 when empty, so every list stays index-aligned with luItemDesc.
       foreach (Urbemis.BizEntities.OutputOpVehLandUseItem row in proSvcAgent.LoadedProject.Output.OpVehLandUse)
       {
        luItemDesc.Add(row.ItemDesc);
        if (row.Acreage.HasValue) luAcreage.Add(row.Acreage.Value); else luAcreage.Add(-1.0);
        if (row.TripRate.HasValue) luTripRateUnMit.Add(row.TripRate.Value); else luTripRateUnMit.Add(-1.0);
        luTripRateUnits.Add(row.TripRateUnits);
        if (row.UnitAmt.HasValue) luUnitAmt.Add(row.UnitAmt.Value); else luUnitAmt.Add(-1.0);
        if (row.TotalTrips.HasValue) luTotalTripsUnMit.Add(row.TotalTrips.Value); else luTotalTripsUnMit.Add(-1.0);
        if (row.TotalVMT.HasValue) luTotalVMTUnMit.Add(row.TotalVMT.Value); else luTotalVMTUnMit.Add(-1.0);
       }

       // No description is stored for mitigated rows; index i is matched to luItemDesc[i] only by
       // position.
       foreach (Urbemis.BizEntities.OutputOpVehLandUseItem row in proSvcAgent.LoadedProject.Output.OpVehLandUseMit)
       {
        if (row.TripRate.HasValue) luTripRateMit.Add(row.TripRate.Value); else luTripRateMit.Add(-1.0);
        if (row.TotalTrips.HasValue) luTotalTripsMit.Add(row.TotalTrips.Value); else luTotalTripsMit.Add(-1.0);
        if (row.TotalVMT.HasValue) luTotalVMTMit.Add(row.TotalVMT.Value); else luTotalVMTMit.Add(-1.0);
       }

       // Each of the six columns falls back to -1.0 separately, so a row can mix real values and
       // -1.0.
       foreach (Urbemis.BizEntities.OutputOpVehTravelItem row in proSvcAgent.LoadedProject.Output.OpVehTravel)
       {
        tvlItemDesc.Add(row.ItemDesc);
        if (row.HomeWork.HasValue) tvlHomeWork.Add(row.HomeWork.Value); else tvlHomeWork.Add(-1.0);
        if (row.HomeShop.HasValue) tvlHomeShop.Add(row.HomeShop.Value); else tvlHomeShop.Add(-1.0);
        if (row.HomeOther.HasValue) tvlHomeOther.Add(row.HomeOther.Value); else tvlHomeOther.Add(-1.0);
        if (row.Commute.HasValue) tvlCommute.Add(row.Commute.Value); else tvlCommute.Add(-1.0);
        if (row.NonWork.HasValue) tvlNonWork.Add(row.NonWork.Value); else tvlNonWork.Add(-1.0);
        if (row.Customer.HasValue) tvlCustomer.Add(row.Customer.Value); else tvlCustomer.Add(-1.0);
       }


       // vehItemDesc is added before the values are read, so after a throw it can be one longer
       // than the numeric lists.
       foreach (Urbemis.BizEntities.OutputOpVehVehicleItem row in proSvcAgent.LoadedProject.Output.OpVehVehicle)
       {
        vehItemDesc.Add(row.ItemDesc);

        // There is no HasValue check here, unlike the rows above. A null value throws on Value,
        // which sends control to the catch with partial results.
        vehPercentType.Add(row.PercentType.Value);
        vehCatalyst.Add(row.Catalyst.Value);
        vehNonCatalyst.Add(row.NonCatalyst.Value);
        vehDiesel.Add(row.Diesel.Value);
       }
      }
      else
      {
       // The area results and hearth usages from the earlier stage are kept when this message is
       // returned.
       retMsg = "The project file was opened but the Operational calculations failed.  The error is: " + proSvcAgent.LastError;
      }
     }
     else
     {
      retMsg = "The project file was opened but the Area Source calculations failed.  The error is: " + proSvcAgent.LastError;
     }
    }
    catch (Exception ex)
    {
     retMsg = "Unexpected error.  The error is: " + ex.Message;
    }
   }
   // Callers tell success by an empty string; there is no separate flag.
   return retMsg;
  }

  public string GetProjectName()
  {
   return projectName;
  }

  public string GetProjectFileName()
  {
   return projectFileName;
  }

  public double GetSingleFamilyUnits()
  {
   return singleFamilyUnits;
  }

  public double GetMultiFamilyUnits()
  {
   return multiFamilyUnits;
  }

  /// <summary>
  /// This returns a fresh copy, so callers cannot change the stored list.
  /// </summary>
  public double[] GetLandUseSqFt()
  {
   return landUseSqFt.ToArray();
  }

  public string[] GetLandUseDesc()
  {
   return landUseDesc.ToArray();
  }

  /// <summary>
  /// Counts only land uses with key above 8, matching the lengths of GetLandUseSqFt and
  /// GetLandUseDesc; GetLandUseCount counts OpVehLandUse rows instead.
  /// </summary>
  public int GetWaterLandUseCount()
  {
   return landUseSqFt.Count;
  }

  public double GetHearthUnMit()
  {
   return CO2Hearth;
  }

  public double GetHearthMit()
  {
   return CO2HearthMit;
  }

  public double GetLandscapeUnMit()
  {
   return CO2Landscape;
  }

  public double GetLandscapeMit()
  {
   return CO2LandscapeMit;
  }

  public double GetWoodStoveUsage()
  {
   return woodStoveUsage;
  }

  public double GetFireplaceUsage()
  {
   return fireplaceUsage;
  }

  public double GetGasFireplaceUsage()
  {
   return gasFireplaceUsage;
  }

  /// <summary>
  /// Returns the live array: slots 4, 5, 7 and 8 hold zero, and slots 11 to 15 are derived from ROG
  /// and PM10.
  /// </summary>
  public double[] GetOpVehTPYUnMit()
  {
   return opVehTPY;
  }

  public double[] GetOpVehTPYMit()
  {
   return opVehTPYMit;
  }

  public string GetTargetYear()
  {
   return targetYear;
  }

  /// <summary>
  /// Equals the length of the array GetOpVehMitRes returns.
  /// </summary>
  public int GetOpVehMitResCount()
  {
   return opVehMitRes.Count; 
  }

  public string[] GetOpVehMitRes()
  {
   return opVehMitRes.ToArray();
  }

  public int GetOpVehMitNonResCount()
  {
   return opVehMitNonRes.Count;
  }

  public string[] GetOpVehMitNonRes()
  {
   return opVehMitNonRes.ToArray();
  }

  public int GetOpVehAnnualMiscCount()
  {
   return opVehAnnualMisc.Count;
  }

  public string[] GetOpVehAnnualMisc()
  {
   return opVehAnnualMisc.ToArray();
  }

  /// <summary>
  /// Counts unmitigated land-use rows; the arrays from GetTripRateMit, GetTotalTripsMit and
  /// GetTotalVMTMit may differ in length.
  /// </summary>
  public int GetLandUseCount()
  {
   return luItemDesc.Count;
  }

  public string[] GetLUDesc()
  {
   return luItemDesc.ToArray();
  }

  public double[] GetLUAcreage()
  {
   return luAcreage.ToArray();
  }

  public double[] GetTripRateUnMit()
  {
   return luTripRateUnMit.ToArray();
  }

  /// <summary>
  /// Length follows the OpVehLandUseMit collection, not GetLandUseCount.
  /// </summary>
  public double[] GetTripRateMit()
  {
   return luTripRateMit.ToArray();
  }


  public string[] GetLUUnits()
  {
   return luTripRateUnits.ToArray();
  }

  public double[] GetLUUnitsAmt()
  {
   return luUnitAmt.ToArray();
  }

  /// <summary>
  /// A -1.0 element means that row's TotalTrips had no value.
  /// </summary>
  public double[] GetTotalTripsUnMit()
  {
   return luTotalTripsUnMit.ToArray();
  }

  public double[] GetTotalTripsMit()
  {
   return luTotalTripsMit.ToArray();
  }

  public double[] GetTotalVMTUnMit()
  {
   return luTotalVMTUnMit.ToArray();
  }

  public double[] GetTotalVMTMit()
  {
   return luTotalVMTMit.ToArray();
  }

  /// <summary>
  /// Every travel array has this length, since each row adds one element to every list.
  /// </summary>
  public int GetTravelCount()
  {
   return tvlItemDesc.Count;
  }

  public string[] GetTvlDesc()
  {
   return tvlItemDesc.ToArray();
  }

  public double[] GetHomeWork()
  {
   return tvlHomeWork.ToArray();
  }
  public double[] GetHomeShop()
  {
   return tvlHomeShop.ToArray();
  }
  public double[] GetHomeOther()
  {
   return tvlHomeOther.ToArray();
  }

  public double[] GetCommute()
  {
   return tvlCommute.ToArray();
  }

  public double[] GetNonWork()
  {
   return tvlNonWork.ToArray();
  }

  public double[] GetCustomer()
  {
   return tvlCustomer.ToArray();
  }

  /// <summary>
  /// The numeric vehicle arrays can be one shorter than this count if a null value ended the run.
  /// </summary>
  public int GetVehicleCount()
  {
   return vehItemDesc.Count;
  }

  public string[] GetVehicleDesc()
  {
   return vehItemDesc.ToArray();
  }

  public double[] GetPercentType()
  {
   return vehPercentType.ToArray();
  }

  public double[] GetCatalyst()
  {
   return vehCatalyst.ToArray();
  }

  public double[] GetNonCatalyst()
  {
   return vehNonCatalyst.ToArray();
  }

  public double[] GetDiesel()
  {
   return vehDiesel.ToArray();
  }

  #region private
  /// <summary>
  /// Stores three fuel figures: wood stove and wood fireplace usage, each set only when its
  /// days-per-year setting is positive, and gas fireplace usage, always set. The day counts act
  /// only as guards and never enter the formulas.
  /// </summary>
  private void CalculateHearthUsages(Urbemis.BizEntities.Project openedProject)
  {
   double woodStoveDaysPerYear = openedProject.AreaSource.WoodStoveStats.WoodStoveUsage;
   double fireplaceDaysPerYear = openedProject.AreaSource.WoodFireplace.WoodStoveUsage;
   int poundsPerTon = 2000;
   double cubicFeetPerMMcf = 1000000.0;
   int btuPerCubicFoot = 1020;
   // Percent settings become fractions, so 25 becomes 0.25.
   float woodStoveShare = openedProject.AreaSource.Hearth.WoodStoves / 100.0f;
   float woodFireplaceShare = openedProject.AreaSource.Hearth.WoodFireplaces / 100.0f;
   float gasFireplaceShare = openedProject.AreaSource.Hearth.GasFireplaces / 100.0f;
   this.woodStoveUsage = 0.00;
   if (woodStoveDaysPerYear > 0.0)
   {
    // WoodBurned times PoundsInCord/2000 times residential units times share; WoodBurned 2,
    // PoundsInCord 3000, 100 units and 10% give 2 × 1.5 × 10 = 30.
    this.woodStoveUsage = 
     (openedProject.AreaSource.WoodStoveStats.WoodBurned * (Convert.ToDouble(openedProject.AreaSource.WoodStoveStats.PoundsInCord)/poundsPerTon) * 
     (openedProject.ResUnits * woodStoveShare));
   }

   this.fireplaceUsage = 0.00;
   // The guard and the formula use the WoodFireplace settings, not the WoodStoveStats ones.
   if (fireplaceDaysPerYear > 0.0)
   {
    // Fireplace usage uses the same formula with the fireplace's WoodBurned, PoundsInCord and
    // share; with the figures from the wood stove example it also gives 30.
    this.fireplaceUsage = 
     (openedProject.AreaSource.WoodFireplace.WoodBurned * (Convert.ToDouble(openedProject.AreaSource.WoodFireplace.PoundsInCord)/poundsPerTon) * 
      (openedProject.ResUnits * woodFireplaceShare));
   }

   this.gasFireplaceUsage = 0.00;
   // Sums single-family and multi-family terms, each a product of per-day, per-year, stove size,
   // units and share, then divides by 1,000,000 × 1020. Example: 2 × 50 × 10000 × 100 × 0.5 =
   // 50,000,000 and no multi-family term give about 0.049.
   this.gasFireplaceUsage = 
     ((openedProject.AreaSource.NaturalGasFireplace.SFUsagePerDay * openedProject.AreaSource.NaturalGasFireplace.SFUsagePerYear * openedProject.AreaSource.NaturalGasFireplace.SFStoveSize * openedProject.SingleFamilyUnits * gasFireplaceShare) +
     (openedProject.AreaSource.NaturalGasFireplace.MFUsagePerDay * openedProject.AreaSource.NaturalGasFireplace.MFUsagePerYear * openedProject.AreaSource.NaturalGasFireplace.MFStoveSize * openedProject.MultiFamilyUnits * gasFireplaceShare)) / (cubicFeetPerMMcf * btuPerCubicFoot);
  }
 
  /// <summary>
  /// Converts a land-use amount to square feet by unit type; see LandUse.CalcSqFt.
  /// </summary>
  public static float CalcSqFt(string unitType, float unitAmt, int landUseKey)
  {
   return Urbemis.BizEntities.LandUse.CalcSqFt(unitType, unitAmt, landUseKey);
  }
  #endregion
 }
}
