// Replacement for Rewired's ReInput: the static entry to the players (one, id 0) and to the mapping
// data (the game's actions, KeyboardMap).
namespace Rewired
{
	public static class ReInput
	{
		public class PlayerHelper
		{
			/// <summary>
			/// Only player id 0 exists here; other ids give null, whatever players Rewired is
			/// configured with.
			/// </summary>
			readonly Player[] list = new Player[] { new Player(0) };

			internal PlayerHelper() { }

			public Player GetPlayer(int playerId)
			{
				for (int i = 0; i < list.Length; i++)
					if (list[i].id == playerId) return list[i];
				UnityEngine.Debug.LogError("Rewired: No Player exists with the id " + playerId + ".");
				return null;
			}
		}

		public class MappingHelper
		{
			readonly InputAction[] actions = KeyboardMap.NewActions();

			internal MappingHelper() { }

			public InputAction GetAction(string actionName)
			{
				for (int i = 0; i < actions.Length; i++)
					if (actions[i].name == actionName) return actions[i];
				return null;
			}
		}

		static readonly PlayerHelper playerHelper = new PlayerHelper();
		static readonly MappingHelper mappingHelper = new MappingHelper();

		public static PlayerHelper players { get { return playerHelper; } }

		public static MappingHelper mapping { get { return mappingHelper; } }
	}
}
