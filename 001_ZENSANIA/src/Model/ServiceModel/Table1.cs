/*
 * One row holding a session ID; UserDetails keeps these rows in its Table1 list.
 */
namespace ZENSANIA.Model.ServiceModel
{
    public class Table1
    {
        public string SessionID { get; set; }
    }
}
