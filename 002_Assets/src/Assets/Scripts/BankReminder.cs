/*
 * When IAP is on and the tutorial is finished, waits for the fade-in, 1.5 seconds, and any open
 * message box or base window to close. It then shows a withdraw reminder if the bank value is over
 * the threshold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class BankReminder : MonoBehaviour
{
	public void Start()
	{
		StartCoroutine(StartYielded());
	}

	public IEnumerator StartYielded()
	{
		if (Platform.useIAP && Tutorial.IsFinished())
		{
			while (Fade.IsFadingIn())
				yield return null;
			yield return new WaitForSeconds(1.5f);
			while (MessageBox.IsOpen() || BaseMenu.IsOpenedAnyBaseWindow())
				yield return null;
			if((shownWithdrawReminder & (1 << Player.GetNation())) == 0 && Premium.GetBankValue() > Premium.bankValueToPurchaseWithdrawReminder)
			{
				shownWithdrawReminder |= (1 << Player.GetNation());
				MessageBox.Show(Trl.GetFormat("tBank_withdraw_remind", Premium.GetBankValue().ToString()));
			}
		}
	}

	#region Fields

	/// <summary>
	/// Bit n marks nation n as already reminded; for example, nation 2 sets 4.
	/// </summary>
	static int shownWithdrawReminder;

	#endregion
}
