/*
 * Plain data holders for the rows of an emissions output report: area-source rows, mitigation and
 * free-text lines, vehicle rows by land use, vehicle mix and trip characteristics, and
 * construction rows. None of the types computes anything. Every field is read and written through
 * a property with no checks, so totals, splits and flags arrive already worked out by whoever
 * fills the row. Numeric columns are nullable doubles, so an unset column stays null instead of
 * reading as zero. Every class carries Serializable, so runtime serialization writes its private
 * fields. Two row types offer ShallowCopy, which lets a caller start a new row from an existing
 * one and change only some columns.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// Report header row of Output; no caller reads or writes any field of it yet.
    /// </summary>
    [Serializable()]
    public class OutputReportHeader
    {

    }

    /// <summary>
    /// One area-source row: pounds a day (summer, winter) or tons a year (annual).
    /// </summary>
    [Serializable()]
    public class OutputAreaSourceDetailItem
    {
        /// <summary>
        /// Backing field for the row label. Like every field in this file, it is written only
        /// through its property setter, which stores the value as given.
        /// </summary>
        private string _itemDesc;
        /// <summary>
        /// The seven pollutant columns are nullable, so null means no figure was stored for that
        /// column and stays distinct from a stored 0.
        /// </summary>
        private double? _rog;
        private double? _nox;
        private double? _co;
        private double? _so2;
        private double? _pm10;
        private double? _pm25;
        private double? _co2;

        /// <summary>
        /// The label setter accepts null or an empty string without complaint, so any display of
        /// the row must cope with a missing label.
        /// </summary>
        public string ItemDesc
        {
            get { return _itemDesc; }
            set { _itemDesc = value; }
        }
        /// <summary>
        /// No pollutant setter enforces a range: negative or very large values are stored
        /// unchanged, and rounding or unit handling happens wherever the row is filled or shown.
        /// </summary>
        public double? ROG
        {
            get { return _rog; }
            set { _rog = value; }
        }
        public double? NOX
        {
            get { return _nox; }
            set { _nox = value; }
        }
        public double? CO
        {
            get { return _co; }
            set { _co = value; }
        }
        public double? SO2
        {
            get { return _so2; }
            set { _so2 = value; }
        }
        public double? PM10
        {
            get { return _pm10; }
            set { _pm10 = value; }
        }
        public double? PM25
        {
            get { return _pm25; }
            set { _pm25 = value; }
        }
        public double? CO2
        {
            get { return _co2; }
            set { _co2 = value; }
        }

        /// <summary>
        /// Builds a new row by MemberwiseClone, copying every field at once. The columns are
        /// nullable doubles, which are value types, and the label is an immutable string, so
        /// changing the copy never changes the source. For example, if the source ROG is 1.5 and
        /// the copy's ROG is then set to 2.0, the source still reads 1.5. Adding a mutable
        /// reference-type field would break this, since both rows would then share one object.
        /// </summary>
        public OutputAreaSourceDetailItem ShallowCopy()
        {
            return (OutputAreaSourceDetailItem)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// One line describing a switched-on area-source mitigation measure.
    /// </summary>
    [Serializable()]
    public class OutputAreaSourceMit
    {
        /// <summary>
        /// The text of the line is the whole content of this entry; no numeric column goes with a
        /// mitigation line.
        /// </summary>
        private string _itemDesc;

        public string ItemDesc
        {
            get { return _itemDesc; }
            set { _itemDesc = value; }
        }
    }

    /// <summary>
    /// One free-text line of the report. It has the same one-field shape as OutputAreaSourceMit but
    /// is a separate type, so lists of the two kinds cannot be mixed by accident.
    /// </summary>
    [Serializable()]
    public class OutputTextLineItem
    {
        private string _itemDesc;

        public string ItemDesc
        {
            get { return _itemDesc; }
            set { _itemDesc = value; }
        }
    }

    /// <summary>
    /// One land use's vehicle emissions: pounds a day (summer, winter) or tons a year (annual).
    /// </summary>
    [Serializable()]
    public class OutputOpVehDetailItem
    {
        /// <summary>
        /// Same seven pollutant columns as the area-source row. This type has no ShallowCopy, so a
        /// caller that needs a duplicate row must copy each property by hand.
        /// </summary>
        private string _itemDesc;
        private double? _rog;
        private double? _nox;
        private double? _co;
        private double? _so2;
        private double? _pm10;
        private double? _pm25;
        private double? _co2;

        public string ItemDesc
        {
            get { return _itemDesc; }
            set { _itemDesc = value; }
        }
        /// <summary>
        /// As with the other rows, null here means the column was never set, and a caller summing
        /// vehicle rows must decide how to treat it.
        /// </summary>
        public double? ROG
        {
            get { return _rog; }
            set { _rog = value; }
        }
        public double? NOX
        {
            get { return _nox; }
            set { _nox = value; }
        }
        public double? CO
        {
            get { return _co; }
            set { _co = value; }
        }
        public double? SO2
        {
            get { return _so2; }
            set { _so2 = value; }
        }
        public double? PM10
        {
            get { return _pm10; }
            set { _pm10 = value; }
        }
        public double? PM25
        {
            get { return _pm25; }
            set { _pm25 = value; }
        }
        public double? CO2
        {
            get { return _co2; }
            set { _co2 = value; }
        }
    }

    /// <summary>
    /// One land use's travel inputs and results. The class only stores values and derives none, so
    /// TotalTrips and TotalVMT keep whatever was set, even if they disagree with TripRate and
    /// UnitAmt.
    /// </summary>
    [Serializable()]
    public class OutputOpVehLandUseItem
    {
        private string _itemDesc;
        private double? _acreage;
        private double? _tripRate;
        /// <summary>
        /// Units for TripRate are held as free text beside the number. Nothing here checks or
        /// converts them, so two rows with different unit text cannot be compared directly.
        /// </summary>
        private string _tripRateUnits;
        private double? _unitAmt;
        /// <summary>
        /// Neither total is recomputed when TripRate or UnitAmt changes. For example, a rate of 10
        /// over 50 units shows 500 trips only if the filler also sets TotalTrips to 500.
        /// </summary>
        private double? _totalTrips;
        private double? _totalVMT;

        public string ItemDesc
        {
            get { return _itemDesc; }
            set { _itemDesc = value; }
        }
        public double? Acreage
        {
            get { return _acreage; }
            set { _acreage = value; }
        }
        public double? TripRate
        {
            get { return _tripRate; }
            set { _tripRate = value; }
        }
        public string TripRateUnits
        {
            get { return _tripRateUnits; }
            set { _tripRateUnits = value; }
        }
        public double? UnitAmt
        {
            get { return _unitAmt; }
            set { _unitAmt = value; }
        }
        public double? TotalTrips
        {
            get { return _totalTrips; }
            set { _totalTrips = value; }
        }
        public double? TotalVMT
        {
            get { return _totalVMT; }
            set { _totalVMT = value; }
        }
    }

    /// <summary>
    /// One vehicle class in the fleet mix, with a percent column and separate NonCatalyst, Catalyst
    /// and Diesel columns. Nothing checks that these columns add up to any total, so they are
    /// stored exactly as supplied.
    /// </summary>
    [Serializable()]
    public class OutputOpVehVehicleItem
    {
        private string _itemDesc;
        private double? _percentType;
        private double? _nonCatalyst;
        private double? _catalyst;
        private double? _diesel;

        public string ItemDesc
        {
            get { return _itemDesc; }
            set { _itemDesc = value; }
        }
        public double? PercentType
        {
            get { return _percentType; }
            set { _percentType = value; }
        }
        public double? NonCatalyst
        {
            get { return _nonCatalyst; }
            set { _nonCatalyst = value; }
        }
        public double? Catalyst
        {
            get { return _catalyst; }
            set { _catalyst = value; }
        }
        public double? Diesel
        {
            get { return _diesel; }
            set { _diesel = value; }
        }
    }

    /// <summary>
    /// One row of the trip characteristics, a column for each trip type.
    /// </summary>
    [Serializable()]
    public class OutputOpVehTravelItem
    {
        /// <summary>
        /// Row label for the trip characteristics. Each trip-type column is nullable, so a trip
        /// type with no value can stay empty instead of showing 0.
        /// </summary>
        private string _itemDesc;
        private double? _homeWork;
        private double? _homeShop;
        private double? _homeOther;
        private double? _commute;
        private double? _nonWork;
        private double? _customer;

        public string ItemDesc
        {
            get { return _itemDesc; }
            set { _itemDesc = value; }
        }
        public double? HomeWork
        {
            get { return _homeWork; }
            set { _homeWork = value; }
        }
        public double? HomeShop
        {
            get { return _homeShop; }
            set { _homeShop = value; }
        }
        public double? HomeOther
        {
            get { return _homeOther; }
            set { _homeOther = value; }
        }
        public double? Commute
        {
            get { return _commute; }
            set { _commute = value; }
        }
        public double? NonWork
        {
            get { return _nonWork; }
            set { _nonWork = value; }
        }
        public double? Customer
        {
            get { return _customer; }
            set { _customer = value; }
        }
    }

    /// <summary>
    /// One construction row: the item (Inner), its phase (Middle) and its time slice or year (Outer).
    /// </summary>
    [Serializable()]
    public class OutputConstructionItem
    {
        /// <summary>
        /// Year is a plain int, unlike every other numeric column in the file, so a row that never
        /// had it set reads as year 0 rather than null. Any grouping or sorting of rows by year has
        /// to allow for that.
        /// </summary>
        private int _year;
        /// <summary>
        /// Free string key for the phase. Nothing in this class restricts which values it may hold
        /// or checks them against InnerDesc or MiddleDesc.
        /// </summary>
        private string _phaseTypeKey;
        /// <summary>
        /// Inner, Middle and Outer each repeat the same set of eleven figures: ROG, NOX, CO, SO2,
        /// PM10 and PM25 each as Total, Dust and Exhaust, and CO2. Each set also has a description.
        /// Nothing here adds Dust and Exhaust into Total, so Total holds whatever was stored.
        /// </summary>
        private string _innerDesc;
        private double? _innerROG;
        private double? _innerNOX;
        private double? _innerCO;
        private double? _innerSO2;
        private double? _innerPM10Total;
        private double? _innerPM10Dust;
        private double? _innerPM10Exhaust;
        private double? _innerPM25Total;
        private double? _innerPM25Dust;
        private double? _innerPM25Exhaust;
        private double? _innerCO2;
        /// <summary>
        /// The Middle fields mirror the Inner set one for one. Adding a pollutant means adding it
        /// to all three levels and to both flag groups to keep the columns aligned.
        /// </summary>
        private string _middleDesc;
        private double? _middleROG;
        private double? _middleNOX;
        private double? _middleCO;
        private double? _middleSO2;
        private double? _middlePM10Total;
        private double? _middlePM10Dust;
        private double? _middlePM10Exhaust;
        private double? _middlePM25Total;
        private double? _middlePM25Dust;
        private double? _middlePM25Exhaust;
        private double? _middleCO2;
        /// <summary>
        /// The Outer fields mirror the Inner and Middle sets one for one, with their own
        /// description.
        /// </summary>
        private string _outerDesc;
        private double? _outerROG;
        private double? _outerNOX;
        private double? _outerCO;
        private double? _outerSO2;
        private double? _outerPM10Total;
        private double? _outerPM10Dust;
        private double? _outerPM10Exhaust;
        private double? _outerPM25Total;
        private double? _outerPM25Dust;
        private double? _outerPM25Exhaust;
        private double? _outerCO2;
        /// <summary>
        /// The IsMax flags follow the eleven pollutant columns, with IsMaxPM10 and IsMaxPM25 lining
        /// up with the Total columns. They are strings rather than bools, so their meaning rests on
        /// the text the filler stores, and this class neither sets nor reads them.
        /// </summary>
        private string _isMaxROG;
        private string _isMaxNOX;
        private string _isMaxCO;
        private string _isMaxSO2;
        private string _isMaxPM10;
        private string _isMaxPM10Dust;
        private string _isMaxPM10Exhaust;
        private string _isMaxPM25;
        private string _isMaxPM25Dust;
        private string _isMaxPM25Exhaust;
        private string _isMaxCO2;
        /// <summary>
        /// The IsOverall flags follow the same eleven-column pattern as IsMax and are likewise
        /// plain strings set from outside, defaulting to null on a new row.
        /// </summary>
        private string _isOverallROG;
        private string _isOverallNOX;
        private string _isOverallCO;
        private string _isOverallSO2;
        private string _isOverallPM10;
        private string _isOverallPM10Dust;
        private string _isOverallPM10Exhaust;
        private string _isOverallPM25;
        private string _isOverallPM25Dust;
        private string _isOverallPM25Exhaust;
        private string _isOverallCO2;

        /// <summary>
        /// Setting Year to any int, including 0 or a negative, is accepted without checks.
        /// </summary>
        public int Year
        {
            get { return _year; }
            set { _year = value; }
        }
        public string PhaseTypeKey
        {
            get { return _phaseTypeKey; }
            set { _phaseTypeKey = value; }
        }
        /// <summary>
        /// Description for the innermost level of the row. Its eleven figures follow, and each
        /// stays null until set.
        /// </summary>
        public string InnerDesc
        {
            get { return _innerDesc; }
            set { _innerDesc = value; }
        }
        public double? InnerROG
        {
            get { return _innerROG; }
            set { _innerROG = value; }
        }
        public double? InnerNOX
        {
            get { return _innerNOX; }
            set { _innerNOX = value; }
        }
        public double? InnerCO
        {
            get { return _innerCO; }
            set { _innerCO = value; }
        }
        public double? InnerSO2
        {
            get { return _innerSO2; }
            set { _innerSO2 = value; }
        }
        public double? InnerPM10Total
        {
            get { return _innerPM10Total; }
            set { _innerPM10Total = value; }
        }
        public double? InnerPM10Dust
        {
            get { return _innerPM10Dust; }
            set { _innerPM10Dust = value; }
        }
        public double? InnerPM10Exhaust
        {
            get { return _innerPM10Exhaust; }
            set { _innerPM10Exhaust = value; }
        }
        public double? InnerPM25Total
        {
            get { return _innerPM25Total; }
            set { _innerPM25Total = value; }
        }
        public double? InnerPM25Dust
        {
            get { return _innerPM25Dust; }
            set { _innerPM25Dust = value; }
        }
        public double? InnerPM25Exhaust
        {
            get { return _innerPM25Exhaust; }
            set { _innerPM25Exhaust = value; }
        }
        public double? InnerCO2
        {
            get { return _innerCO2; }
            set { _innerCO2 = value; }
        }
        public string MiddleDesc
        {
            get { return _middleDesc; }
            set { _middleDesc = value; }
        }
        public double? MiddleROG
        {
            get { return _middleROG; }
            set { _middleROG = value; }
        }
        public double? MiddleNOX
        {
            get { return _middleNOX; }
            set { _middleNOX = value; }
        }
        public double? MiddleCO
        {
            get { return _middleCO; }
            set { _middleCO = value; }
        }
        public double? MiddleSO2
        {
            get { return _middleSO2; }
            set { _middleSO2 = value; }
        }
        public double? MiddlePM10Total
        {
            get { return _middlePM10Total; }
            set { _middlePM10Total = value; }
        }
        public double? MiddlePM10Dust
        {
            get { return _middlePM10Dust; }
            set { _middlePM10Dust = value; }
        }
        public double? MiddlePM10Exhaust
        {
            get { return _middlePM10Exhaust; }
            set { _middlePM10Exhaust = value; }
        }
        public double? MiddlePM25Total
        {
            get { return _middlePM25Total; }
            set { _middlePM25Total = value; }
        }
        public double? MiddlePM25Dust
        {
            get { return _middlePM25Dust; }
            set { _middlePM25Dust = value; }
        }
        public double? MiddlePM25Exhaust
        {
            get { return _middlePM25Exhaust; }
            set { _middlePM25Exhaust = value; }
        }
        public double? MiddleCO2
        {
            get { return _middleCO2; }
            set { _middleCO2 = value; }
        }
        public string OuterDesc
        {
            get { return _outerDesc; }
            set { _outerDesc = value; }
        }
        public double? OuterROG
        {
            get { return _outerROG; }
            set { _outerROG = value; }
        }
        public double? OuterNOX
        {
            get { return _outerNOX; }
            set { _outerNOX = value; }
        }
        public double? OuterCO
        {
            get { return _outerCO; }
            set { _outerCO = value; }
        }
        public double? OuterSO2
        {
            get { return _outerSO2; }
            set { _outerSO2 = value; }
        }
        public double? OuterPM10Total
        {
            get { return _outerPM10Total; }
            set { _outerPM10Total = value; }
        }
        public double? OuterPM10Dust
        {
            get { return _outerPM10Dust; }
            set { _outerPM10Dust = value; }
        }
        public double? OuterPM10Exhaust
        {
            get { return _outerPM10Exhaust; }
            set { _outerPM10Exhaust = value; }
        }
        public double? OuterPM25Total
        {
            get { return _outerPM25Total; }
            set { _outerPM25Total = value; }
        }
        public double? OuterPM25Dust
        {
            get { return _outerPM25Dust; }
            set { _outerPM25Dust = value; }
        }
        public double? OuterPM25Exhaust
        {
            get { return _outerPM25Exhaust; }
            set { _outerPM25Exhaust = value; }
        }
        public double? OuterCO2
        {
            get { return _outerCO2; }
            set { _outerCO2 = value; }
        }
        /// <summary>
        /// The flag setters take any string, null included, so a reader testing a flag must not
        /// assume a fixed set of values.
        /// </summary>
        public string IsMaxROG
        {
            get { return _isMaxROG; }
            set { _isMaxROG = value; }
        }
        public string IsMaxNOX
        {
            get { return _isMaxNOX; }
            set { _isMaxNOX = value; }
        }
        public string IsMaxCO
        {
            get { return _isMaxCO; }
            set { _isMaxCO = value; }
        }
        public string IsMaxSO2
        {
            get { return _isMaxSO2; }
            set { _isMaxSO2 = value; }
        }
        public string IsMaxPM10
        {
            get { return _isMaxPM10; }
            set { _isMaxPM10 = value; }
        }
        public string IsMaxPM10Dust
        {
            get { return _isMaxPM10Dust; }
            set { _isMaxPM10Dust = value; }
        }
        public string IsMaxPM10Exhaust
        {
            get { return _isMaxPM10Exhaust; }
            set { _isMaxPM10Exhaust = value; }
        }
        public string IsMaxPM25
        {
            get { return _isMaxPM25; }
            set { _isMaxPM25 = value; }
        }
        public string IsMaxPM25Dust
        {
            get { return _isMaxPM25Dust; }
            set { _isMaxPM25Dust = value; }
        }
        public string IsMaxPM25Exhaust
        {
            get { return _isMaxPM25Exhaust; }
            set { _isMaxPM25Exhaust = value; }
        }
        public string IsMaxCO2
        {
            get { return _isMaxCO2; }
            set { _isMaxCO2 = value; }
        }
        /// <summary>
        /// The IsOverall getters return null on a fresh row, and also on a ShallowCopy of a row
        /// whose flags were never set.
        /// </summary>
        public string IsOverallROG
        {
            get { return _isOverallROG; }
            set { _isOverallROG = value; }
        }
        public string IsOverallNOX
        {
            get { return _isOverallNOX; }
            set { _isOverallNOX = value; }
        }
        public string IsOverallCO
        {
            get { return _isOverallCO; }
            set { _isOverallCO = value; }
        }
        public string IsOverallSO2
        {
            get { return _isOverallSO2; }
            set { _isOverallSO2 = value; }
        }
        public string IsOverallPM10
        {
            get { return _isOverallPM10; }
            set { _isOverallPM10 = value; }
        }
        public string IsOverallPM10Dust
        {
            get { return _isOverallPM10Dust; }
            set { _isOverallPM10Dust = value; }
        }
        public string IsOverallPM10Exhaust
        {
            get { return _isOverallPM10Exhaust; }
            set { _isOverallPM10Exhaust = value; }
        }
        public string IsOverallPM25
        {
            get { return _isOverallPM25; }
            set { _isOverallPM25 = value; }
        }
        public string IsOverallPM25Dust
        {
            get { return _isOverallPM25Dust; }
            set { _isOverallPM25Dust = value; }
        }
        public string IsOverallPM25Exhaust
        {
            get { return _isOverallPM25Exhaust; }
            set { _isOverallPM25Exhaust = value; }
        }
        public string IsOverallCO2
        {
            get { return _isOverallCO2; }
            set { _isOverallCO2 = value; }
        }

        /// <summary>
        /// Copies every field with MemberwiseClone, including Year, PhaseTypeKey, the three
        /// description strings, all figures and both flag groups. Every field is an int, a string
        /// or a nullable double, so the copy shares no mutable state. A caller can clone a row and
        /// change OuterDesc or a flag without touching the source row.
        /// </summary>
        public OutputConstructionItem ShallowCopy()
        {
            return (OutputConstructionItem)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// One text line for the construction section, with the same single-field shape as
    /// OutputTextLineItem but kept as its own type.
    /// </summary>
    [Serializable()]
    public class OutputConstructionTextItem
    {
        private string _itemDesc;

        public string ItemDesc
        {
            get { return _itemDesc; }
            set { _itemDesc = value; }
        }
    }
}
