/*
 * Holds a project's name and location as two settable strings.
 */
namespace Solvelin.WebGIS.Kernel.Project {
	public class ProjectDef {
		public string Name {
			get; set;
		}

		public string Location {
			get; set;
		}

		public ProjectDef() {
		}
	}
}
