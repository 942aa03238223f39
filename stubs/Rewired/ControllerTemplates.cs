// Replacement for Rewired's controller templates: the two interfaces the game's IFlightPedalsTemplate extends.
namespace Rewired
{
	public interface IControllerTemplate
	{
		string name { get; }
	}

	public interface IControllerTemplateAxis
	{
		float value { get; }
	}
}
