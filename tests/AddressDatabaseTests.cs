/*
 * Tests the app's local address database, which each test starts empty on a wiped device. One test
 * stores offices and reads them back by city, by contact and in full. It also shows that a later
 * store replaces the earlier set. The other test checks how a region becomes selected and stays
 * selected through updates and re-inserts.
 */
using System.Collections.Generic;
using System.Linq;
using HelpDesk.Database;
using Xunit;

namespace Tests
{
    /// <summary>HelpDesk's local database, on its file in the app's data folder.</summary>
    public class AddressDatabaseTests
    {
        readonly AddressDatabase database;

        public AddressDatabaseTests()
        {
            // xUnit builds a new instance for each test, so wiping before opening the database
            // gives every test an empty store.
            Device.Wipe();
            database = new AddressDatabase();
        }

        /// <summary>
        /// All regions share one international number, so only the name and the help desk number
        /// tell them apart.
        /// </summary>
        static RegionDetails Region(string name, string number) =>
            new RegionDetails { RegionName = name, HelpDeskNo = number, GlobalHelpdeskno = "+1 800 555 0100" };

        [Fact]
        public void OfficesByCityAndAStoreReplacesThem()
        {
            database.InserAllAddressAsync(new List<AddressDetails>
            {
                new AddressDetails { BuildingName = "Tower", City = "Pune", HelpDeskPhoneNo = "+91 20 1" },
                new AddressDetails { BuildingName = "Campus", City = "Pune" },
                new AddressDetails { BuildingName = "Spree Haus", City = "Berlin", HelpDeskPhoneNo = "+49 30 2" },
            }).Wait();
            Assert.Equal(new[] { "Tower", "Campus" }, database.GetOfficeByCity("Pune").Result.Select(a => a.BuildingName));
            Assert.Equal("+49 30 2", database.GetContactByCity("Berlin").Result.HelpDeskPhoneNo);
            Assert.Empty(database.GetOfficeByCity("Paris").Result);

            // Storing a single address afterwards leaves exactly one row, so a store replaces the
            // whole set rather than appending.
            database.InserAllAddressAsync(new List<AddressDetails> { new AddressDetails { BuildingName = "Spree Haus", City = "Berlin" } }).Wait();
            Assert.Equal("Berlin", database.GetAllAddress().Result.Single().City);
        }

        [Fact]
        public void TheSelectedRegionAndChangingIt()
        {
            database.InsertAllRegionsAsync(new List<RegionDetails> { Region("India", "+91 20"), Region("Europe", "+49 30") }).Wait();
            Assert.Equal("India", database.GetSelectedRegion().Result.RegionName);

            // Only the name is passed, yet the stored number is kept, so the update selects the
            // region by name instead of copying the blank fields.
            database.UpdateRegionAsync(new RegionDetails { RegionName = "Europe" }).Wait();
            var selected = database.GetSelectedRegion().Result;
            Assert.Equal(("Europe", "+49 30"), (selected.RegionName, selected.HelpDeskNo));
            Assert.Equal(new[] { "Europe" }, database.GetAllRegions().Result.Where(r => r.IsSelected).Select(r => r.RegionName));

            // Re-inserting the same list keeps Europe selected rather than falling back to the
            // first region.
            database.InsertAllRegionsAsync(new List<RegionDetails> { Region("India", "+91 20"), Region("Europe", "+49 30") }).Wait();
            Assert.Equal("Europe", database.GetSelectedRegion().Result.RegionName);
        }
    }
}
