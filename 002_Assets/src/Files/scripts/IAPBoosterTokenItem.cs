using UnityEngine;

// A row of the premium store's pack preview: one booster or token of the pack (IAPShopWindow fills it).
public class IAPBoosterTokenItem : MonoBehaviour
{
	public TextMesh textName;
	public TextMesh textDescription;
	public Renderer icon;

	void Start()
	{
		if (textName != null)
			textName.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
		if (textDescription != null)
			textDescription.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
	}
}
