// Stand-in for the pay SDK's Java class pay.unity.UnityPayAbsorb: doCharge answers its handle object at once with
// handleResult("0,<payId>,<sku>"): not paid. Nothing here takes money, so only a test that sets answerPaid itself
// gets the paid answer "1,<payId>,<sku>".
using UnityEngine;

namespace AndroidSdk
{
	[JavaClass("pay.unity.UnityPayAbsorb")]
	public static class UnityPayAbsorb
	{
		public static bool answerPaid;

		static string handleName = string.Empty;

		public static void onCreate(UnityPlayerActivity activity)
		{
		}

		public static void setHandleName(string name)
		{
			handleName = name;
		}

		public static void doCharge(int payId, string sku)
		{
			Debug.Log("UnityPayAbsorb.doCharge " + payId + " " + sku + (answerPaid ? ": paid" : ": not paid"));
			UnityPlayerBridge.UnitySendMessage(handleName, "handleResult", (answerPaid ? "1," : "0,") + payId + "," + sku);
		}
	}
}
