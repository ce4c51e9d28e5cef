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
    /// prefers. The tables are small: each call runs on the caller's thread and its task is
    /// complete when it returns.
    /// </summary>
    public class AddressDatabase
    {
        readonly SQLiteConnection _connection;

        public AddressDatabase()
        {
            _connection = new SQLiteConnection(Path.Combine(FileSystem.AppDataDirectory, "HelpDesk.db3"));
            _connection.CreateTable<AddressDetails>();
            _connection.CreateTable<RegionDetails>();
        }

        /// <summary>Replaces the stored offices with these.</summary>
        public Task InserAllAddressAsync(List<AddressDetails> addresses)
        {
            _connection.RunInTransaction(() =>
            {
                _connection.DeleteAll<AddressDetails>();
                _connection.InsertAll(addresses, false);
            });
            return Task.CompletedTask;
        }

        public Task<List<AddressDetails>> GetAllAddress()
        {
            return Task.FromResult(_connection.Table<AddressDetails>().ToList());
        }

        public Task<List<AddressDetails>> GetOfficeByCity(string city)
        {
            return Task.FromResult(_connection.Table<AddressDetails>().Where(a => a.City == city).ToList());
        }

        public Task<AddressDetails> GetContactByCity(string city)
        {
            return Task.FromResult(_connection.Table<AddressDetails>().Where(a => a.City == city).FirstOrDefault());
        }

        /// <summary>
        /// Replaces the stored regions with these. The preferred region stays preferred; with none
        /// yet, the service's first region is.
        /// </summary>
        public Task InsertAllRegionsAsync(List<RegionDetails> regions)
        {
            var selected = SelectedRegion()?.RegionName;
            if (!regions.Any(r => r.RegionName == selected))
            {
                selected = regions.FirstOrDefault()?.RegionName;
            }
            regions.ForEach(r => r.IsSelected = r.RegionName == selected);
            _connection.RunInTransaction(() =>
            {
                _connection.DeleteAll<RegionDetails>();
                _connection.InsertAll(regions, false);
            });
            return Task.CompletedTask;
        }

        public Task<RegionDetails> GetSelectedRegion()
        {
            return Task.FromResult(SelectedRegion());
        }

        RegionDetails SelectedRegion()
        {
            return _connection.Table<RegionDetails>().Where(r => r.IsSelected).FirstOrDefault();
        }

        public Task<List<RegionVm>> GetAllRegions()
        {
            return Task.FromResult(_connection.Table<RegionDetails>().ToList()
                .Select(r => new RegionVm { RegionName = r.RegionName, IsSelected = r.IsSelected }).ToList());
        }

        /// <summary>Makes the region of that name the preferred one; its numbers stay as stored.</summary>
        public Task UpdateRegionAsync(RegionDetails region)
        {
            _connection.RunInTransaction(() =>
            {
                foreach (var stored in _connection.Table<RegionDetails>().ToList())
                {
                    stored.IsSelected = stored.RegionName == region.RegionName;
                    _connection.Update(stored);
                }
            });
            return Task.CompletedTask;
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
