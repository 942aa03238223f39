/*
 * Builds the token list for the mission or base window. One frame after being enabled, it destroys
 * the rows made before and clones tokenGO once for each token with a positive count, stacking the
 * clones downward. It then hides the template. The static token, booster and mission fields hold
 * the shared selection that TokenTag and TokenWindow read. Update applies any token, booster or
 * daily challenge set in the inspector fields, then resets it to none.
 */
using UnityEngine;
using System.Collections;

public class Tokens : MonoBehaviour {
	public eToken addToken;
	public eBooster addBooster;
	public eDailyChallenge dailyChallenge;
    public static eToken token;
    public static eBooster booster;
    public static bool mission;
	public GameObject tokenGO;
	public bool missionWindow;
	public TextMesh textTokens;
	public TextMesh textNoTokens;
	public float offsetY = 1;
	GameObject[] tokens;

	public void OnEnable () {
		if (Platform.paidGame) {
			textTokens.text = Trl.Get(missionWindow ? "tMissionTokens_paid" : "tTokens_paid");
			textTokens.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
			textNoTokens.text = Trl.Get(missionWindow ? "tNoTokensInfo_paid" : "tNoTokensBaseInfo_paid");
			textNoTokens.gameObject.SendMessage ("TextChanged");
		}
		StartCoroutine(CreateTokens());
	}
		
	IEnumerator CreateTokens() {
		yield return null;
		// This must be set before the loop, because the filter reads the static field.
		Tokens.mission = missionWindow;
		if (tokens != null) {
			foreach (GameObject go in tokens) {
				if(go!=null) Destroy(go);
			}
		}
		tokens = new GameObject[(int)eToken.num];

		tokenGO.SetActive(true);
		int new_i = 0; 
		// Mission windows list tokens after _missionTokens and base windows those before it, so
		// the marker itself is never listed.
		for (int i=(int)eToken.healAll;i<(int)eToken.num;i++)
		{
			if(mission && i>(int)eToken._missionTokens || !mission && i<(int)eToken._missionTokens) {

				if (Premium.GetTokenCount((eToken)i) > 0) 
				{
					// The row with new_i 2 sits 2 × offsetY × MUI_data.scale below the template.
					tokens[new_i] = (GameObject)Instantiate(tokenGO, tokenGO.transform.position-Vector3.up*new_i*offsetY * MUI_data.scale, tokenGO.transform.rotation);
					Vector3 v = tokens[new_i].transform.localScale;
					// Saving and restoring localScale keeps the template's local scale after
					// reparenting.
					tokens[new_i].transform.parent = tokenGO.transform.parent;
					tokens[new_i].transform.localScale = v;
					tokens[new_i].SendMessage("SetupToken", i);
					new_i++;
				} 
			}
		}
		tokenGO.SetActive(false);
	}
	
	void Update () 
	{
        if (addToken != eToken.none)
		{
			Premium.AddToken(addToken);
			addToken = eToken.none;
			// Running OnEnable again rebuilds the list so the added token shows up.
			OnEnable();
		}

        if (addBooster != eBooster.none)
        {
            // Boosters are added with the value 15.
            Premium.AddBooster(addBooster, 15);
            addBooster = eBooster.none;
        }
		
        if (dailyChallenge != eDailyChallenge.none)
        {
            Premium.StartDC((int)dailyChallenge);
            dailyChallenge = eDailyChallenge.none;
        }
    }
}
