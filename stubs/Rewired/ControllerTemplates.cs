// Replacement for Rewired's controller templates: the two interfaces the game's IFlightPedalsTemplate extends.
namespace Rewired
{
	public interface IControllerTemplate
	{
	}

	public interface IControllerTemplateAxis
	{
	}
}
