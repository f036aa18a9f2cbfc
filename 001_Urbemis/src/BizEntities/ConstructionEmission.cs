using System;
using System.Collections.Generic;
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
        private double _rog;
        private double _nox;
        private double _co;
        private double _so2;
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
}
