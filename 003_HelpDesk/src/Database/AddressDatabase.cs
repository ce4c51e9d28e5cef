using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using HelpDesk.Model.ServiceModel;
using HelpDesk.Views;
using SQLite;
using Xamarin.Essentials;

namespace HelpDesk.Database
{
    /// <summary>
    /// The app's local database (HelpDesk.db3 in the app's data folder): the offices, kept for
    /// the city search and for offline use, and the help-desk regions with the one the user
    /// prefers.
    /// </summary>
    public class AddressDatabase
    {
        readonly SQLiteAsyncConnection _connection;

        public AddressDatabase()
        {
            _connection = new SQLiteAsyncConnection(Path.Combine(FileSystem.AppDataDirectory, "HelpDesk.db3"));
            _connection.CreateTableAsync<AddressDetails>().Wait();
            _connection.CreateTableAsync<RegionDetails>().Wait();
        }

        /// <summary>Replaces the stored offices with these.</summary>
        public async Task InserAllAddressAsync(List<AddressDetails> addresses)
        {
            await _connection.RunInTransactionAsync(db =>
            {
                db.DeleteAll<AddressDetails>();
                db.InsertAll(addresses);
            });
        }

        public Task<List<AddressDetails>> GetAllAddress()
        {
            return _connection.Table<AddressDetails>().ToListAsync();
        }

        public Task<List<AddressDetails>> GetOfficeByCity(string city)
        {
            return _connection.Table<AddressDetails>().Where(a => a.City == city).ToListAsync();
        }

        public Task<AddressDetails> GetContactByCity(string city)
        {
            return _connection.Table<AddressDetails>().Where(a => a.City == city).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Replaces the stored regions with these. The preferred region stays preferred; with none
        /// yet, the service's first region is.
        /// </summary>
        public async Task InsertAllRegionsAsync(List<RegionDetails> regions)
        {
            var selected = (await GetSelectedRegion())?.RegionName;
            if (!regions.Any(r => r.RegionName == selected))
            {
                selected = regions.FirstOrDefault()?.RegionName;
            }
            regions.ForEach(r => r.IsSelected = r.RegionName == selected);
            await _connection.RunInTransactionAsync(db =>
            {
                db.DeleteAll<RegionDetails>();
                db.InsertAll(regions);
            });
        }

        public Task<RegionDetails> GetSelectedRegion()
        {
            return _connection.Table<RegionDetails>().Where(r => r.IsSelected).FirstOrDefaultAsync();
        }

        public async Task<List<RegionVm>> GetAllRegions()
        {
            var regions = await _connection.Table<RegionDetails>().ToListAsync();
            return regions.Select(r => new RegionVm { RegionName = r.RegionName, IsSelected = r.IsSelected }).ToList();
        }

        /// <summary>Makes the region of that name the preferred one; its numbers stay as stored.</summary>
        public async Task UpdateRegionAsync(RegionDetails region)
        {
            await _connection.RunInTransactionAsync(db =>
            {
                foreach (var stored in db.Table<RegionDetails>().ToList())
                {
                    stored.IsSelected = stored.RegionName == region.RegionName;
                    db.Update(stored);
                }
            });
        }
    }

    /// <summary>A stored office: the service's office with the row's key.</summary>
    public class AddressDetails : OfficeAddress
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
    }

    public class RegionDetails
    {
        [PrimaryKey]
        public string RegionName { get; set; }
        public string GlobalHelpdeskno { get; set; }
        public string HelpDeskNo { get; set; }
        public bool IsSelected { get; set; }
    }
}
