/*
 * Fills one stat row of a skill tooltip: skin parts named descriptionLabel and statLabel are
 * captured as they are added, and SetData copies the data object's text and statString into them
 * as HTML.
 */
#pragma warning disable 108,162,219,414
using PlayScript;
using PlayScript.DynamicRuntime;
using game.ui3d.core;
using game.ui3d.controls;
namespace game.ui3d.skills {	
	public class RxSkillTooltipStatRenderer : RxXFLElement {
		
		protected RxTextLabel m_descriptionLabel;
		
		protected RxTextLabel m_statLabel;
		
		public RxSkillTooltipStatRenderer() : base() {
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element) {
			if ( name == "descriptionLabel" ) {
				m_descriptionLabel = element as RxTextLabel;
			}
			else {
				if ( name == "statLabel" ) {
					m_statLabel = element as RxTextLabel;
				}
			}
		}
		
		public override void SetData(dynamic value) {
			// A falsy value changes nothing, so both labels keep whatever they showed before.
			if ( PSConverter.ToBoolean((object)value) ) {
				if ( m_descriptionLabel != null ) {
					m_descriptionLabel.htmlText = value.text;
				}
				if ( m_statLabel != null ) {
					m_statLabel.htmlText = value.statString;
				}
			}
		}
	}
}
