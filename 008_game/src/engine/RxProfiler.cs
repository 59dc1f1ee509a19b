/*
 * Base for profilers that measure nested named sections and print the results to an on-screen text
 * field. Start takes the next data slot by a running count, records its nesting depth as the
 * current stack size, and pushes it. End pops that slot and finalizes it, while Snapshot takes a
 * slot without touching the stack. UpdateTextField dumps every slot used since the last dump and
 * resets the count, so the next round reuses the same slots in the same order. This lets each
 * section accumulate statistics while its name stays at the same position. Subclasses provide the
 * slot storage through GetOrCreateProfileData and GetProfileData.
 */
using System;
using PlayScript;



using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using PlayScript.RegExp;




using flash.debugger;
using flash.display;

using engine.core;


namespace engine
{
	namespace profile
	{
		public class RxProfiler : _root.Object
		{
            protected bool m_enabled;
			protected RxTextField m_textField;
			protected uint m_profileDataCount;
			protected _root.Vector<RxProfileData> m_profileDataStack;
			
			///@param fontName:String
			public RxProfiler(string fontName) : base()
			{
				this.m_enabled = false;
				// The size argument is 24 on high-resolution screens and 12 otherwise.
				this.m_textField = new RxTextField(fontName, true, false, RxScreenDPI.IsHiRes() ? 24 : 12);
				this.m_profileDataCount = 0;
				this.m_profileDataStack = new _root.Vector<RxProfileData>();
			}
			
			public virtual void Enable(bool enable)
			{
				this.m_enabled = enable;
			}
			
			public virtual bool IsEnabled()
			{
				return this.m_enabled;
			}
			
			///@param stage Stage
			public virtual void AddToStage(Stage stage)
			{
				stage.addChild(this.m_textField.GetTextField());
			}
			
			///@param stage Stage
			public virtual void RemoveFromStage(Stage stage)
			{
                stage.removeChild(this.m_textField.GetTextField());
			}
			
			///@param stage Stage
			public virtual bool IsChildOfStage(Stage stage)
			{
				return this.m_textField.GetTextField().parent == stage;
			}
			
			///@param name String
			public virtual RxProfileData Start(string name)
			{
				// A disabled profiler records nothing and returns null, so callers must allow a
				// null result.
				if (!this.m_enabled)
				{
					return null;
				}
				
                RxProfileData profileData = this.GetOrCreateProfileData(this.m_profileDataCount);
				profileData.Start(name, (int)this.m_profileDataStack.length);
				this.m_profileDataStack.push(profileData);

                this.m_profileDataCount++;
				
				return profileData;
			}
			
			///@param name String
			public virtual RxProfileData End(string name)
			{
				if (!this.m_enabled)
				{
					return null;
				}
				
				RxProfileData profileData = this.m_profileDataStack.pop();

                if (profileData == null)
                {
                    return null;
                }

                // Sections must end in reverse order of starting. A name that differs from the
                // popped section breaks into the debugger, and the popped section is still ended
                // afterwards.
                if (profileData.GetName() != name)
				{
					enterDebugger_fn.enterDebugger();
				}
				
				profileData.End();

                return profileData;
			}
			
			///@param name String
			public virtual RxProfileData Snapshot(string name)
			{
				if (!this.m_enabled)
				{
					return null;
				}
                
                RxProfileData profileData = this.GetOrCreateProfileData(this.m_profileDataCount);
				profileData.Snapshot(name);
				
                this.m_profileDataCount++;

                return profileData;
			}

			public virtual void ClearTextField()
			{
				this.m_textField.ClearText();
			}
		
			///@param showStartEnd Boolean
			///@param useAvg Boolean
			///@param heading String
			///@param numDecimal uint
			private string DumpStats(string heading, bool showStartEnd, bool useAvg, uint numDecimal)
			{
				string str = string.Empty;
				
				if (!this.m_enabled)
				{
					return str;
				}
				
				// While sections are still open, any used slot whose display counter is 0 ends the
				// dump with an empty string and leaves the slot count unchanged.
				if (this.m_profileDataStack.length > 0)
				{
					int i;

                    for (i = 0; i < this.m_profileDataCount; i++)
					{
						RxProfileData profileData = this.GetProfileData((uint)i);

						if (profileData.m_displayCount == 0)
						{
							return str;
						}
					}
				}

                // Each used slot contributes one ConvertToString result followed by a newline,
                // after the heading if one is given.
                if (this.m_profileDataCount != 0)
				{
					if (heading != null)
					{
						str += heading;
					}
					
					for (int i = 0; i < this.m_profileDataCount; i++)
					{
						RxProfileData profileData = this.GetProfileData((uint)i);
						
						str += profileData.ConvertToString(showStartEnd, useAvg, numDecimal) + "\n";
					}
				}
				
				// Resetting the count makes the next Start or Snapshot reuse slot 0.
				this.m_profileDataCount = 0;

				return str;
			}
			
			/// <summary>
			/// Dropping the count without dumping lets the next round overwrite the slots from
			/// index 0; the slot objects and their statistics stay in the buffer.
			/// </summary>
			public virtual void ClearProfileData()
			{
				this.m_profileDataCount = 0;
			}
			
			///@param showStartEnd Boolean
			///@param useAvg Boolean
			///@param heading String
			///@param numDecimal uint
			public virtual void UpdateTextField(string heading, bool showStartEnd, bool useAvg, uint numDecimal)
			{
				if (!this.m_enabled)
				{
					return;
				}
				
				string dump = this.DumpStats(heading, showStartEnd, useAvg, numDecimal);
				
				this.m_textField.AddText(dump);
			}
			
			public virtual RxTextField GetTextField()
			{
				return this.m_textField;
			}
			
			///@param index uint
			protected virtual RxProfileData GetOrCreateProfileData(uint index)
			{
				return null;
			}
			
			///@param index uint
			public virtual RxProfileData GetProfileData(uint index)
			{
				return null;
			}
			
			public static void BeginSection(string name)
			{
			}

			public static void EndSection(string name)
			{
			}

			public static void BeginSpan(string name)
			{
			}

			public static void EndSpan(string name)
			{
			}
		}
	}
}
