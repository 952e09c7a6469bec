/*
 * Missions in LS/DS pairs: values 1 to 8, then 11 and 12.
 */
namespace GarvaRio {
    public enum Mission {
    	None = 0,
    	JabbaLS,
    	JabbaDS,
    	MosEisleyLS,
    	MosEisleyDS,
    	HothLS,
    	HothDS,
    	TreetopLS,
    	TreetopDS,
    	DetentionLS = 11,
    	DetentionDS
    }
}
