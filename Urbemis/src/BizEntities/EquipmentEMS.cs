using System;
using System.Collections.Generic;
using System.IO;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// Off-road equipment factors (grams per brake horsepower-hour). Each line of the file is
    /// year,orderForDisplay,maxHP,rog,nox,co,sox,pm10,pm25,co2. Lines starting with # are comments.
    /// </summary>
    [Serializable()]
    public class EquipmentEMS
    {
        private Dictionary<string, string> _rows = new Dictionary<string, string>();

        public EquipmentEMS(string fileName)
        {
            foreach (string line in File.ReadAllLines(fileName))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                    continue;
                string[] parts = line.Split(",".ToCharArray(), 4);
                _rows[parts[0] + ":" + parts[1] + ":" + parts[2]] = parts[3];
            }
        }

        /// <summary>
        /// Returns "rog,nox,co,sox,pm10,pm25,co2" of the row, or string.Empty when there is none.
        /// </summary>
        public string GetIndividualEquipmentEMS(int year, int orderForDisplay, int maxHP)
        {
            string row;
            if (_rows.TryGetValue(year.ToString() + ":" + orderForDisplay.ToString() + ":" + maxHP.ToString(), out row))
                return row;
            return string.Empty;
        }
    }
}
