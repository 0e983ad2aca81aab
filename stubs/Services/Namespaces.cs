// Stand-ins for the asset-store namespaces GUIAnimator and VacuumShaders.TerrainToMesh: src/ imports
// them and uses none of their types.
namespace GUIAnimator { }

namespace VacuumShaders.TerrainToMesh { }
