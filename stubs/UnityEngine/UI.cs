// Stand-in for Unity's UnityEngine.UI namespace: imported by game files that use none of its types (the game's
// menus are built from TextMesh and colliders), so it holds only what makes the namespace exist.
namespace UnityEngine.UI
{
	public enum Navigation { }
}
