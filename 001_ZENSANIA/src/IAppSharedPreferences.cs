/*
 * A contract for reading and writing string and integer preferences by key, with a caller-supplied
 * default for integer reads.
 */
namespace ZENSANIA
{
    public interface IAppSharedPreferences
    {
        string GetPreferenceInfoString(string key);
        int GetPreferenceInfoInt(string key, int defaultValue);
        void SetPreferenceInfo(string key, string value);
        void SetPreferenceInfo(string key, int value);
    }
    
}
