/*
 * A row element that shows one UI render group's name and three checkboxes, each tied to one entry
 * of the group's canRender array. Clicking a checkbox writes its selected state to the index bound
 * at skin setup (0, 1 or 2), and SetData reads those same entries back into the checkboxes.
 * SetData queues itself until children exist. The tooltip carries the group's debug count text; it
 * is set when data is bound and rebuilt on each rollover.
 */
using game.ui3d.core;
using game.ui3d.controls;
using game.ui3d.layouts;
using _root;
using PlayScript;
using PlayScript.DynamicRuntime;

using PlayScript.RegExp;
using game.ui3d.graphics;
using flash.events;
using game.ui3d.events;
namespace game.ui3d.debug
{
	public class RxDebugPanelRenderGroupRow : RxXFLElement
	{
		private RxUIRenderGroup m_targetRenderGroup;
		private RxToggleButton m_checkBox1;
		private RxToggleButton m_checkBox2;
		private RxToggleButton m_checkBox3;
		private RxTextLabel m_labelField;
		
		public RxDebugPanelRenderGroupRow(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			// Mouse input is enabled so that rollover events arrive and can refresh the tooltip.
			mouseEnabled = true;
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element) 
		{
			if(name == "checkBox1")
			{
				m_checkBox1 = element as RxToggleButton;
				m_checkBox1.SetHideIconWhenUnselected(true);
				// The callback arguments bind each checkbox to its own index, so one handler
				// serves all three. checkBox1 passes (m_checkBox1, 0).
				m_checkBox1.SetCallback((System.Action<RxToggleButton, int>)OnCheckBoxToggled, Array_fn.Array(m_checkBox1, 0));
				m_checkBox1.SetLabel(null);
			}
			else if(name == "checkBox2")
			{
				m_checkBox2 = element as RxToggleButton;
				m_checkBox2.SetHideIconWhenUnselected(true);
				m_checkBox2.SetCallback((System.Action<RxToggleButton, int>)OnCheckBoxToggled, Array_fn.Array(m_checkBox2, 1));
				m_checkBox2.SetLabel(null);
			}
			else if(name == "checkBox3")
			{
				m_checkBox3 = element as RxToggleButton;
				m_checkBox3.SetHideIconWhenUnselected(true);
				m_checkBox3.SetCallback((System.Action<RxToggleButton, int>)OnCheckBoxToggled, Array_fn.Array(m_checkBox3, 2));
				m_checkBox3.SetLabel(null);
			}
			else if(name == "labelField")
			{
				m_labelField = element as RxTextLabel;
			}
		}
		
		private void OnCheckBoxToggled(RxToggleButton checkBox, int layerIndex)
		{
			// Example: selecting checkBox3 sets canRender[2] on the bound group to true, and
			// deselecting it sets the entry to false.
			m_targetRenderGroup.canRender[layerIndex] = checkBox.IsSelected();
		}
		
		public override void SetData(object data)
		{
			// The group is stored before the m_childrenCreated check, so GetData returns it even
			// while the rest of the binding is deferred.
			m_targetRenderGroup = data as RxUIRenderGroup;
			if(m_childrenCreated)
			{
				if(m_checkBox1 != null)
				{
					// Each checkbox mirrors the group's current flag. Missing skin parts are
					// skipped individually.
					m_checkBox1.SetToggled(m_targetRenderGroup.canRender[0]);
				}
				
				if(m_checkBox2 != null)
				{
					m_checkBox2.SetToggled(m_targetRenderGroup.canRender[1]);
				}
				
				if(m_checkBox3 != null)
				{
					m_checkBox3.SetToggled(m_targetRenderGroup.canRender[2]);
				}
				
				if(m_labelField != null)
				{
					m_labelField.text = m_targetRenderGroup.name;
				}
				
				// The tooltip set here holds the count text as of binding time. OnMouseRollOver
				// rebuilds it later.
				SetTooltip(Object_fn.Object(new string[] { "text", "alignment" },
					new object[] { m_targetRenderGroup.GetDebugCountText(), "left" }), "left");
			}
			else
			{
				// Deferred until children exist; the replay calls SetData again with the same
				// data.
				AddInternalInitCallback((System.Action<object>)SetData, Array_fn.Array(data));
			}
		}
		
		
		public override void OnMouseRollOver(RxUI3DElement lastObject)
		{
			// The text is recomputed on each rollover, so the tooltip shows the counts at hover
			// time rather than at bind time.
			if(m_targetRenderGroup != null)
			{
				SetTooltip(Object_fn.Object(new string[] { "text", "alignment" },
					new object[] { m_targetRenderGroup.GetDebugCountText(), "left" }), "left");
			}
			
			base.OnMouseRollOver(lastObject);
		}
		
		
		public override object GetData()
		{
			return m_targetRenderGroup;
		}
	}
	
}
