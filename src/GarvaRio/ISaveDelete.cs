/*
 * Contract to save or delete a Project, with one call for each.
 */
namespace GarvaRio {
    public interface ISaveDelete {
    	void Save(Project project);
    	void Delete(Project project);
    }
}
