/*
 * Draws one segment of a referral progress track. SetData takes an object with maxValue, prevValue
 * and index, sets the bar's range to the span between them and fills it from the referred-friend
 * count.
 */
namespace game.ui3d.social
{

using game.ui3d.controls;
using engine.social;
using engine.core;
using game.ui3d.core;
using _root;
using PlayScript;

public class RxReferralProgressBarRenderer : RxXFLElement
{
	private RxProgressBar		m_progressBar;
	private int					m_maxValue;
	private int					m_prevValue;

	public RxReferralProgressBarRenderer()
	 : base(null, null)	
	 {}
		
	override protected void OnSkinPartAdded( string name, RxUI3DElement element)
	{
		if (name == "progressBar")
		{
			m_progressBar = element as RxProgressBar;
		}
		else
		{
			base.OnSkinPartAdded(name, element);
		}
	}
	
	public virtual void SetProgress(int value)
	{
		if (m_progressBar == null)
		{
			return;
		}

		// Progress is measured from the segment's start and floored at 0; with prev 5, max 10 and
		// 7 referred, the bar shows 2 of 5.
		value = (int) Math.max(value - m_prevValue, 0);
		m_progressBar.value = value;
	}
		
	override public void SetData(object value)
	{
		if (Dynamic.hasOwnProperty(value, "maxValue") == false ||
			Dynamic.hasOwnProperty(value, "prevValue") == false || 
			Dynamic.hasOwnProperty(value, "index") == false)
		{
			// Data missing any of the three fields is logged and ignored, leaving the previous
			// data and bar unchanged.
			RxLog.Error("RxReferralProgressBarRenderer.SetData - bad data");
			return;
		}
		
        _data = value;
        
		if (((dynamic)value).prevValue == 0)
		{
			// A segment starting at 0 is drawn at half the initial bar width; every other segment
			// uses the full width.
			m_progressBar.SetBarWidth((int) (m_progressBar.GetInitialBarWidth() / 2.0));
		}
		else
		{
			m_progressBar.SetBarWidth(m_progressBar.GetInitialBarWidth());
		}

		// The renderer takes the bar's resulting width, so half-width segments take half the space
		// in the layout.
		width = m_progressBar.GetBarWidth();

		m_maxValue = (int)((dynamic)value).maxValue;
		m_prevValue = (int)((dynamic)value).prevValue;
		m_progressBar.maxValue = m_maxValue - m_prevValue;
        SetProgress((int) RxSocial.instance.GetNumFriendsReferred());
	}
		
	override public object GetData()
	{
        return _data;
	}
}

}
