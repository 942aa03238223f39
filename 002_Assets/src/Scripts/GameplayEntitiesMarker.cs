// TrainSetup imports the namespace GameplayEntities (it uses nothing from it). C# has no empty namespaces,
// so this marker is the one type that keeps the namespace in the build.
namespace GameplayEntities
{
	internal static class GameplayEntitiesMarker
	{
	}
}
