using UnityEngine;

/// <summary>
/// Shows the daily challenge text and reward, and pays the reward when claimed.
/// </summary>
public class DailyChallengeWindow : MonoBehaviour {

	public TextMesh tm;
	public TextMesh tReward;
	public GameObject claimRewardButton;
	
	public void OnEnable()
	{
		Print();
	}
	
	public void Print()
	{
		claimRewardButton.SetActive(Premium.IsFinishedDC());
		tReward.gameObject.SetActive(Premium.IsActiveDC());
		
		// Without an active challenge, only the finished message is shown.
		if(!Premium.IsActiveDC()){
			tm.text = Trl.Get("tDailyChallengeFinished");
			tm.gameObject.SendMessage("TextChanged");
			return;
		}
		
		tReward.text = Trl.Get("tReward")+": "+Premium.GetDCReward();
		tm.text = Premium.GetDCText();
		tm.gameObject.SendMessage("TextChanged");
	}
	
	public void ClaimReward()
	{
		// The reward is read and paid before FinishDC, then Print refreshes the window for the new
		// state.
		Player.AddGold(Premium.GetDCReward());
		Premium.FinishDC();
		Print();
	}
}
