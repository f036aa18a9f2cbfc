using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// An architectural coating phase: worker trips a day.
    /// </summary>
    [Serializable()]
    public class ConstructionPhaseCoating : IXmlSerializable
    {
        private string _tns = "http://urbemis.com/schemas/urbemis9";
        private string _phaseKey = string.Empty;
        private float _workerTripsPerDay;

        public string PhaseKey
        {
            get { return _phaseKey; }
            set { _phaseKey = value; }
        }
        public float WorkerTripsPerDay
        {
            get { return _workerTripsPerDay; }
            set { _workerTripsPerDay = value; }
        }

        /// <summary>
        /// Returns the phase's pounds a day by item: [0] unmitigated, [1] mitigated.
        /// </summary>
        public Dictionary<string, ConstructionEmission>[] CalcEmission(int year, int startYear, ConstructionPhaseSetting setting, Project openedProject,
            float commercialLength, Dictionary<string, ConstructionEmission> emissionDict,
            ref List<OutputConstructionTextItem> desc, ref List<OutputConstructionTextItem> mitDesc, int mitSetting)
        {
            Dictionary<string, ConstructionEmission>[] dicts = ConstructionPhaseCalc.NewDicts(mitSetting);
            bool first = ConstructionPhaseCalc.Start(year, startYear, setting, null, null, desc, mitDesc, mitSetting);
            // The project's coated square feet in gallons, at the VOC content (grams a litre) of
            // the rules weighted by their work days within the phase.
            AreaSourceCoating coating = openedProject.AreaSource.Coating;
            double area = openedProject.ResUnits * coating.ResidentialArea +
                openedProject.NonResSquareFootage / 1000.0 * coating.NonResidentialArea;
            double gallons = coating.CoveragePerGallon > 0 ? area / coating.CoveragePerGallon : 0;
            Dictionary<int, float> pieces = EmissionCalc.CalcRuleDaysConst(openedProject.AreaSource.CoatingRules,
                setting.StartDate, setting.EndDate, setting.WorkDaysPerWeek);
            double days = 0, voc = 0;
            foreach (KeyValuePair<int, float> piece in pieces)
            {
                days += piece.Key;
                voc += piece.Key * piece.Value;
            }
            if (days > 0)
                voc = voc / days;
            ConstructionEmission emission = new ConstructionEmission();
            emission.ROG = ConstructionPhaseCalc.PerDay(gallons * 3.785 * voc / 454.0, setting);
            ConstructionPhaseCalc.Add(dicts, "Architectural Coating", emission, emission);
            if (first)
                ConstructionPhaseCalc.Describe(desc, "Architectural Coating: " + ConstructionPhaseCalc.Format(area) +
                    " square feet at " + ConstructionPhaseCalc.Format(voc) + " grams of VOC a litre");
            ConstructionPhaseCalc.AddTrips(first, dicts, desc, "Worker Trips", _workerTripsPerDay,
                EmissionCalc.CalcBldgWorkerTrip(commercialLength, _workerTripsPerDay, emissionDict["Worker"], emissionDict["Worker2"]));
            return dicts;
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
            _workerTripsPerDay = reader.ReadElementContentAsFloat("WorkerTripsPerDay", _tns);
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("WorkerTripsPerDay", _tns);
            writer.WriteValue(_workerTripsPerDay);
            writer.WriteEndElement();
        }
        #endregion
    }
}
