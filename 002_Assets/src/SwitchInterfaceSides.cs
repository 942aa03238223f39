/*
 * After one frame, if the saved switchInterfaceSides check is on, mirrors each listed transform
 * and its direct children by negating local x and refreshes any ControllerShortcutText below it;
 * calling SwitchSides twice restores the layout.
 */
using UnityEngine;
using System.Collections;

public class SwitchInterfaceSides : MonoBehaviour {
	public Transform[] tran;
	
	public IEnumerator Start() {
		yield return null;
		
		if(MUI_data.Get(eCheck.switchInterfaceSides)) {
			SwitchSides();
		}
	}
	
	public void SwitchSides () {
		foreach(Transform t in tran) {
			Vector3 v = t.localPosition;
			v.x *= -1;
			t.localPosition = v;
			
			foreach(Transform t2 in t) {
				v = t2.localPosition;
				v.x *= -1;
				t2.localPosition = v;
			}

			ControllerShortcutText cst = t.gameObject.GetComponentInChildren<ControllerShortcutText>();
			
			if(cst != null) {
				cst.UpdateText();
			}
		}
	}
}
