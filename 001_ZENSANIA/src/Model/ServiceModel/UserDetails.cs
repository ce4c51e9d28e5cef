/*
 * Groups the user rows and session rows; the constructor creates both lists, so a newly built
 * object has no null lists.
 */
using System.Collections.Generic;

namespace ZENSANIA.Model.ServiceModel
{
    public class UserDetails
    {
        public List<Table> Table { get; set; }
        public List<Table1> Table1 { get; set; }

        public UserDetails()
        {
            this.Table = new List<Table>();
            this.Table1 = new List<Table1>();
        }
    }
}
