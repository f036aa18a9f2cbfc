using System;
using Urbemis.BizEntities;
using Urbemis.Services;
using Xunit;

namespace Urbemis.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void NewProjectSavesAndOpensAgain()
        {
            ProjectServiceAgent agent = TestData.MixedProject();
            string file = TestData.TempFile("p.urb");
            Assert.True(agent.SaveProject(file, true), agent.LastError);
            ProjectServiceAgent again = new ProjectServiceAgent();
            Assert.True(again.OpenProject(file, TestData.DataFolder), again.LastError);
            Assert.Equal(3, again.LoadedProject.LandUses.Count);
            Assert.Equal(150, again.LoadedProject.ResUnits);
            Assert.Equal(20000, again.LoadedProject.NonResSquareFootage);
        }
    }
}
