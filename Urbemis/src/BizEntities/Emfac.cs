using System;
using System.Collections.Generic;
using System.IO;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// One season of a year's vehicle emission-factor table. Each line of the file is
    /// season,table,pollutant,temperature,key,v0..v23 where table is T1 (grams per mile, key =
    /// speed) or T2 (grams per trip, key = soak minutes), and the 24 values are 8 vehicle types x
    /// (non-catalyst, catalyst, diesel). Lines starting with # are comments.
    /// </summary>
    [Serializable()]
    public class Emfac
    {
        // temperature -> "table:pollutant" -> key -> "v0,...,v23"
        private Dictionary<string, Dictionary<string, Dictionary<int, string>>> _byTemp =
            new Dictionary<string, Dictionary<string, Dictionary<int, string>>>();

        /// <summary>
        /// Reads the lines of the given season; a missing file throws FileNotFoundException.
        /// </summary>
        public Emfac(string fileName, string season)
        {
            foreach (string line in File.ReadAllLines(fileName))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                    continue;
                string[] parts = line.Split(",".ToCharArray(), 6);
                if (parts[0] != season)
                    continue;
                Dictionary<string, Dictionary<int, string>> tables;
                if (!_byTemp.TryGetValue(parts[3], out tables))
                {
                    tables = new Dictionary<string, Dictionary<int, string>>();
                    _byTemp.Add(parts[3], tables);
                }
                string tableKey = parts[1] + ":" + parts[2];
                Dictionary<int, string> rows;
                if (!tables.TryGetValue(tableKey, out rows))
                {
                    rows = new Dictionary<int, string>();
                    tables.Add(tableKey, rows);
                }
                rows[Convert.ToInt32(parts[4])] = parts[5];
            }
        }

        public bool CheckEmfacTempAvailable(string temp)
        {
            return temp != null && _byTemp.ContainsKey(temp);
        }

        /// <summary>
        /// The tables at one temperature: "T1:ROG" -> {speed -> "v0,...,v23"} and so on.
        /// </summary>
        public Dictionary<string, Dictionary<int, string>> GetIndividualEmfac(string temp)
        {
            return _byTemp[temp];
        }
    }
}
