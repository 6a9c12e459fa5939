
/*
 * Declares a plain value-type record grouping a measure type, an integer index and two strings.
 */
namespace Teldalor {
    public struct UI_DB_Pair {
        public GetDBData.MeasureType type;
        public int UI_index;
        public string DB_Value;
        public string index_String;
    }
}
