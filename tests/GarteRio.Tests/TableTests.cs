using GarteRio.Model;
using Xunit;

namespace GarteRio.Tests
{
    /// <summary>
    /// The tables that the settings dialog and the parser look values up in.
    /// </summary>
    public class TableTests
    {
        [Fact]
        public void DeviceTextMapsBackToItsTableKeyIgnoringCaseAndAMissGivesZero()
        {
            Assert.Equal(2, DataTableModel.FindKeyByValue(DataTableModel.FlowUnitDic, "slpm"));
            Assert.Equal(0, DataTableModel.FindKeyByValue(DataTableModel.FlowUnitDic, "no such unit"));
        }

        [Fact]
        public void GasCodeGivesItsNameAndAnUnknownCodeGivesNA()
        {
            Assert.Equal("CO2", MediumCollection.GetMediumName(4));
            Assert.Equal("N/A", MediumCollection.GetMediumName(77));
        }

        [Fact]
        public void SingleGasChoicesLeaveOutTheMixture()
        {
            Assert.DoesNotContain(MediumCollection.FilteredMediums, m => m.Index == 0);
            Assert.Equal(MediumCollection.Mediums.Count - 1, MediumCollection.FilteredMediums.Count);
        }
    }
}
