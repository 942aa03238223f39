// Replacement for Rewired's ControlMapper: the controls setup screen as state. Open shows it, Close hides it and
// raises onScreenClosed; it shows keyboard and mouse columns as showKeyboard/showMouse say, labelled from language.
using System;
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
	public class ControlMapper : MonoBehaviour
	{
		public bool showKeyboard = true;
		public bool showMouse = true;

		LanguageData _language = new LanguageData();
		bool open;

		public event Action onScreenClosed;

		public LanguageData language
		{
			get { return _language; }
			set { _language = value; }
		}

		public bool isOpen { get { return open; } }

		public void Open()
		{
			if (open) return;
			open = true;
			string columns = _language.actionColumnLabel;
			if (showKeyboard) columns += ", " + _language.keyboardColumnLabel;
			if (showMouse) columns += ", " + _language.mouseColumnLabel;
			columns += ", " + _language.controllerColumnLabel;
			Debug.Log("ControlMapper: screen opened (" + columns + ")");
		}

		public void Close(bool save)
		{
			if (!open) return;
			open = false;
			Debug.Log("ControlMapper: screen closed");
			if (onScreenClosed != null) onScreenClosed();
		}
	}
}
