using UnityEngine;

/// <summary>
/// One token row. SetupToken shows the count and name, such as "3x " plus the name, sets the icon
/// and tints used tokens green. Click makes this token the shared selection.
/// </summary>
public class TokenTag : MonoBehaviour {
	public eToken type;
	public Renderer icon;
	public TextMesh tm;

	public void SetupToken (int t) {
		type = (eToken)t;
		tm.text = "" + Premium.GetTokenCount(type) + "x " + Premium.GetTokenName(t);
		icon.material = Premium.GetTokenMaterial(t);
		if (Premium.IsUsed(t))
			tm.color = new Color(0.7f,1.0f,0.8f,1.0f);
	}

	public void Click () {
		Tokens.token =  type;
	}
}
