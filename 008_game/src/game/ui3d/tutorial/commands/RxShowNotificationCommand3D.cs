/*
 * Shows a basic 3D notification with an optional text id, alignment and duration, then ends the
 * tutorial step at once without waiting for the notification to close.
 */
using System;
using game.ui3d.core;
using game.ui3d.controls;
using game.ui.tutorial;
using engine.core;
using PlayScript;
using PlayScript.DynamicRuntime;
namespace game.ui3d.tutorial.commands{
	public class RxShowNotificationCommand3D : RxUICommand3D{
		protected RxTooltip m_tooltip3d;
		protected String m_textId;
		protected String m_horizontalAlign;
		protected String m_verticalAlign;
		protected Boolean m_showCloseButton;
		/// <summary>
		/// Stays NaN when no duration attribute is given, and that NaN is passed unchanged to
		/// ShowBasicNotification.
		/// </summary>
		protected double m_duration = double.NaN;
		public RxShowNotificationCommand3D (RxXMLNode xmlData, RxUITutorialRunner scriptRunner) : base(xmlData, scriptRunner){
		}
		override protected Boolean LoadAttribute(String name, String value, RxXMLNode xmlData){
			Boolean val = base.LoadAttribute(name, value, xmlData);
			if (val){
				return true;
			}
			// text and textid are accepted as the same attribute.
			if (name == "text" || name == "textid"){
				this.m_textId = value;
			}else if (name == "showclosebutton"){
				// Only the literal "true" or "false" is accepted. Any other value is reported as a
				// value error and the attribute is rejected.
				if (value == "true" || value == "false"){
					this.m_showCloseButton = value == "true";
				}else{
					this.PrintAttributeValueError(name, value, xmlData);
					return false;
				}
			}else if (name == "horizontalalign"){
				if (value == "left" || value == "middle" || value == "right"){
					this.m_horizontalAlign = value;
				}else{
					this.PrintAttributeValueError(name, value, xmlData);
					return false;
				}
			}else if (name == "verticalalign"){
				if (value == "top" || value == "middle" || value == "bottom"){
					this.m_verticalAlign = value;
				}else{
					this.PrintAttributeValueError(name, value, xmlData);
					return false;
				}
			}else if (name == "duration"){
				this.m_duration = PSConverter.ToNumber(value);
				// Negative durations are clamped, so "-5" becomes 0.
				if (this.m_duration < 0){
					this.m_duration = 0;
				}
			}else{
				this.PrintAttributeError(name, xmlData);
				return false;
			}
			return true;
		}
		override public void Execute(){
			// A duration of 0, whether given directly or produced by clamping, forces the
			// close-button flag on.
			if (this.m_duration == 0){
				this.m_showCloseButton = true;
			}
			this.m_tooltip3d = Rx3DDialogManager.instance.ShowBasicNotification(this.m_textId, 1, this.m_duration, this.m_horizontalAlign, this.m_verticalAlign, null, null, null);
			// The step completes right after the notification is shown, so the tutorial moves on
			// while it stays on screen.
			this.End(true);
		}
	}
}
