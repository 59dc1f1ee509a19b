using System;
using System.Collections.Generic;
using _root;
using engine.core;
using PlayScript.DynamicRuntime;
using Array = _root.Array;

namespace engine.tween
{
	/// <summary>
	/// A sequence of tweens (and timelines) placed at times along it, played as one: it starts
	/// when made, on the top level, and completes (onComplete) when its last child ends. It can
	/// be stopped, resumed, repeated (repeat, repeatDelay, yoyo in its vars), completed or killed
	/// as a whole. A tween put on a timeline leaves the top level; its delay counts from its place
	/// on the timeline.
	/// </summary>
	public class Timeline : TweenCore
	{
		/// <summary>
		/// Children in order of start time (equal times keep the order they were added in).
		/// </summary>
		private readonly List<TweenCore> m_children = new List<TweenCore>();

		/// <summary>
		/// The time the children were last drawn at, in this timeline's own time.
		/// </summary>
		internal double m_childTime;
		internal readonly bool m_isRoot;

		public Timeline(object vars = null) : base(0, vars)
		{
			Timeline root = Tween.RootTimeline;
			root.InsertAt(this, root.m_childTime + m_delay);
		}

		/// <summary>
		/// The top-level timeline, driven by Tween.updateAll.
		/// </summary>
		internal Timeline(bool isRoot) : base(0, null)
		{
			m_isRoot = isRoot;
		}

		/// <summary>
		/// Ends when the last child ends; a child repeating for ever makes it endless.
		/// </summary>
		internal override double Duration
		{
			get
			{
				double duration = 0;
				foreach (TweenCore child in m_children)
				{
					double end = child.m_startTime + child.TotalDuration;
					if (end > duration)
					{
						duration = end;
					}
				}
				return duration;
			}
		}

		// ------------------------------------------------------------------------------------
		//  Placing children
		// ------------------------------------------------------------------------------------

		/// <summary>
		/// Puts tween at the end of the timeline, offset seconds later (earlier when negative).
		/// </summary>
		public virtual void append(TweenCore tween, double offset = 0)
		{
			if (tween != null)
			{
				insert(tween, Duration + offset);
			}
		}

		/// <summary>
		/// Puts tween at the given time of the timeline; its delay is added.
		/// </summary>
		public virtual void insert(TweenCore tween, double timeOrLabel = 0)
		{
			if (tween != null)
			{
				InsertAt(tween, timeOrLabel + tween.m_delay);
			}
		}

		/// <summary>
		/// Puts every tween of the list (an Array or a Vector) after the end of the timeline; see
		/// insertMultiple.
		/// </summary>
		public virtual void appendMultiple(object tweens, double offset = 0, string align = TweenAlign.NORMAL, double stagger = 0)
		{
			insertMultiple(tweens, Duration + offset, align, stagger);
		}

		/// <summary>
		/// Puts the tweens of the list at timeOrLabel. With TweenAlign.NORMAL each starts there
		/// after its own delay plus stagger times its index; with SEQUENCE each starts (after its
		/// delay) when the one before ends, plus stagger; with START delays are ignored.
		/// </summary>
		public virtual void insertMultiple(object tweens, double timeOrLabel = 0, string align = TweenAlign.NORMAL, double stagger = 0)
		{
			double time = timeOrLabel;
			int index = 0;
			foreach (object item in ToList(tweens))
			{
				TweenCore tween = item as TweenCore;
				if (tween == null)
				{
					continue;
				}
				if (align == TweenAlign.SEQUENCE)
				{
					InsertAt(tween, time + tween.m_delay);
					time = tween.m_startTime + tween.TotalDuration + stagger;
				}
				else if (align == TweenAlign.START)
				{
					tween.m_delay = 0;
					InsertAt(tween, time + index * stagger);
				}
				else
				{
					InsertAt(tween, time + index * stagger + tween.m_delay);
				}
				index++;
			}
		}

		internal void InsertAt(TweenCore child, double startTime)
		{
			if (child == this)
			{
				return;
			}
			if (child.m_timeline != null)
			{
				child.m_timeline.RemoveChild(child);
			}
			child.m_timeline = this;
			child.m_startTime = startTime;
			int position = m_children.Count;
			while (position > 0 && m_children[position - 1].m_startTime > startTime)
			{
				position--;
			}
			m_children.Insert(position, child);
		}

		internal void RemoveChild(TweenCore child)
		{
			if (m_children.Remove(child))
			{
				child.m_timeline = null;
			}
		}

		// ------------------------------------------------------------------------------------
		//  Play control
		// ------------------------------------------------------------------------------------

		/// <summary>
		/// Kills the timeline and every tween on it.
		/// </summary>
		public override void kill()
		{
			if (m_killed)
			{
				return;
			}
			foreach (TweenCore child in m_children.ToArray())
			{
				child.kill();
			}
			base.kill();
		}

		// ------------------------------------------------------------------------------------
		//  Rendering
		// ------------------------------------------------------------------------------------

		internal override void RenderCycle(double cycleTime, double duration, bool suppressEvents)
		{
			m_childTime = cycleTime;
			// A copy, since callbacks may add or remove children while they run.
			foreach (TweenCore child in m_children.ToArray())
			{
				if (child.m_timeline != this || child.m_paused || child.m_killed)
				{
					continue;
				}
				child.Render(cycleTime - child.m_startTime, suppressEvents);
				if (m_killed)
				{
					return;
				}
			}
		}

		/// <summary>
		/// A new pass starts: the children finish the old pass, then go back to their start
		/// states, last child first so the earliest start values end up drawn.
		/// </summary>
		internal override void OnCycleChanged(int previousCycle, bool suppressEvents)
		{
			double duration = Duration;
			RenderCycle(m_yoyo && (previousCycle % 2) == 1 ? 0 : duration, duration, suppressEvents);
			ResetChildren();
		}

		internal override void ResetForRepeat()
		{
			base.ResetForRepeat();
			ResetChildren();
		}

		private void ResetChildren()
		{
			for (int i = m_children.Count - 1; i >= 0; i--)
			{
				TweenCore child = m_children[i];
				if (child.m_started)
				{
					child.ResetForRepeat();
				}
			}
		}

		internal override void Release()
		{
			foreach (TweenCore child in m_children.ToArray())
			{
				child.Release();
			}
		}

		/// <summary>
		/// Top level only: draws every child at the new time and lets go of the ones that are
		/// done.
		/// </summary>
		internal void RenderRoot(double time)
		{
			m_childTime = time;
			foreach (TweenCore child in m_children.ToArray())
			{
				if (child.m_timeline != this || child.m_killed)
				{
					continue;
				}
				if (!child.m_paused)
				{
					child.Render(time - child.m_startTime, false);
				}
				if (child.m_completed && child.m_timeline == this)
				{
					RemoveChild(child);
					child.Release();
				}
			}
		}
	}
}
