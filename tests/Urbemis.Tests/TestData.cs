using System;
using System.IO;
using System.Xml.Serialization;
using Urbemis.BizEntities;
using Urbemis.Constants;
using Urbemis.Services;

namespace Urbemis.Tests
{
    /// <summary>
    /// Paths of the data folder the build copies beside the tests, and projects made from it.
    /// </summary>
    public static class TestData
    {
        public static string DataFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
        }

        public static string TempFile(string name)
        {
            string folder = Path.Combine(Path.GetTempPath(), "UrbemisTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// The default file of the data folder, as the agent reads it (ProcessTempPhases takes its
        /// Construction).
        /// </summary>
        public static Project DefaultProject()
        {
            using (FileStream stream = File.OpenRead(Path.Combine(DataFolder, DefaultFileDB.DefaultFileName)))
            {
                return (Project)new XmlSerializer(typeof(Project)).Deserialize(stream);
            }
        }

        /// <summary>
        /// A new project from the default file, with the given land uses
        /// (key, description, unit type, amount, acreage, trip rate).
        /// </summary>
        public static ProjectServiceAgent NewProject(params object[][] landUses)
        {
            ProjectServiceAgent agent = new ProjectServiceAgent();
            DefaultFileDB.DefaultFileDBContents contents = new DefaultFileDB.DefaultFileDBContents();
            contents.ProjectName = "Test Project";
            if (!agent.CreateProject(contents, DataFolder))
                throw new InvalidOperationException(agent.LastError);
            foreach (object[] row in landUses)
            {
                LandUse lu = new LandUse();
                lu.LandUseKey = (int)row[0];
                lu.LandUseDesc = (string)row[1];
                lu.UnitTypeID = (string)row[2];
                lu.UnitAmt = Convert.ToSingle(row[3]);
                lu.Acreage = Convert.ToSingle(row[4]);
                lu.TripRate = Convert.ToSingle(row[5]);
                lu.TripRateUnits = lu.UnitTypeID == "DU" ? "dwelling units" : "1000 sq ft";
                agent.LoadedProject.LandUses.Add(lu);
            }
            agent.LoadedProject.CalcLandUseTotals(true);
            return agent;
        }

        /// <summary>
        /// Single-family (100 units, 30 acres), apartments (50 units, 5 acres) and a 20,000 sq ft
        /// shopping center (2 acres).
        /// </summary>
        public static ProjectServiceAgent MixedProject()
        {
            return NewProject(
                new object[] { 1, "Single family housing", "DU", 100, 30, 9.57 },
                new object[] { 3, "Apartments low rise", "DU", 50, 5, 6.9 },
                new object[] { 20, "Strip mall", "FT", 20, 2, 44.32 });
        }
    }
}
