/*
 * Starts another tutorial script by name as one step of the current tutorial. In blocking mode,
 * the default, the step stays open until the started tutorial reports back, and its completion
 * flag becomes this step's. Otherwise the step ends as soon as the tutorial is launched.
 */
using System;
using engine.core;
using game.asset;
using game.ui.core;
using game.ui.tutorial;
using PlayScript;
using PlayScript.DynamicRuntime;
namespace game.ui3d.tutorial.commands{
	public class RxRunScriptCommand3D : RxUICommand3D{
		private String m_scriptName;
		private String m_tutorialId;
		/// <summary>
		/// Defaults to true, so only blocking="false" makes the step end immediately.
		/// </summary>
		private Boolean m_blocking = true;
		public RxRunScriptCommand3D (RxXMLNode xmlData, RxUITutorialRunner scriptRunner) : base(xmlData, scriptRunner){
		}
		override protected Boolean LoadAttribute(String name, String value, RxXMLNode xmlData){
			Boolean val = base.LoadAttribute(name, value, xmlData);
			if (val){
				return true;
			}
			if (name == "scriptname"){
				this.m_scriptName = value;
			}else if (name == "blocking"){
				this.m_blocking = value == "true";
			}else{
				this.PrintAttributeError(name, xmlData);
				return false;
			}
			return true;
		}
		override public void Execute(){
			if (PSConverter.ToBoolean(this.m_scriptName)){
				// The tutorial id falls back to the script name, so the tutorials CSV row check
				// uses that name.
				if (this.m_tutorialId == null){
					this.m_tutorialId = this.m_scriptName;
				}
				if (PSConverter.ToBoolean(this.m_tutorialId) && RxGlobalAssets.s_tutorialsCSV.RowExists(this.m_tutorialId)){
					RxLog.Error("UIScriptRunner: This tutorial is using a tutorialid that exists in tutorial.csv", null);
					this.End(false);
				}
				// In non-blocking mode a null callback is passed, so nothing is notified when the
				// script finishes.
				Delegate onCompleteCB = (!this.m_blocking ? null : new Action<RxUITutorialRunner, Boolean>(OnTutorialComplete));
				RxUI.RunTutorial(this.m_scriptName, this.m_tutorialId, null, null, onCompleteCB, null, false, false);
				if (!this.m_blocking){
					this.End(true);
				}
			}
		}
		/// <summary>
		/// allCommandsComplete from the finished tutorial becomes this step's completion mark.
		/// </summary>
		private void OnTutorialComplete(RxUITutorialRunner runner, Boolean allCommandsComplete){
			this.End(allCommandsComplete);
		}
	}
}
