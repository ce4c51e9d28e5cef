/*
 * One row of user data held in UserDetails.Table: token, IDs, first and last name, email,
 * location, designation and the time of the current login.
 */
using System;

namespace ZENSANIA.Model.ServiceModel
{
    public class Table
    {
        public string TokenID { get; set; }
        public string User_ID { get; set; }
        public string User_GlobalID { get; set; }
        public string User_FirstName { get; set; }
        public string User_LastName { get; set; }
        public string User_Email { get; set; }
        public string User_Location { get; set; }
        public string User_Designation { get; set; }
        public DateTime curLoginDateTime { get; set; }
    }
}
