using System;
using System.Collections.Generic;
using System.IO;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// Factors of named equipment by engine model year and horsepower bin. Each line of the file is
    /// modelYear,maxHP then base, rate and scale of ROG, NOX, CO, SOX, PM10, PM25 and CO2 (21
    /// values). Lines starting with # are comments.
    /// </summary>
    [Serializable()]
    public class NamedEquipmentEMS
    {
        private Dictionary<string, string> _rows = new Dictionary<string, string>();

        public NamedEquipmentEMS(string fileName)
        {
            foreach (string line in File.ReadAllLines(fileName))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                    continue;
                string[] parts = line.Split(",".ToCharArray(), 3);
                _rows[parts[0] + ":" + parts[1]] = parts[2];
            }
        }

        /// <summary>
        /// Returns the 21 values of the row, or string.Empty when there is none.
        /// </summary>
        public string GetIndividualNamedEquipmentEMS(int modelYear, int maxHP)
        {
            string row;
            if (_rows.TryGetValue(modelYear.ToString() + ":" + maxHP.ToString(), out row))
                return row;
            return string.Empty;
        }
    }
}
