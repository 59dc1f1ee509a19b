using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using _AS3_RxTimerWorker_73;
using flash.utils;
namespace engine.core
{

	///////////////////////////////////////////////////////////////////////////
	// RxTimerWorker class
	///////////////////////////////////////////////////////////////////////////

	/// <summary>Provides a prioritized timer system which can be used to perform background tasks. The
	/// most recently constructed instance is available through {@link #instance}. The owner must call
	/// the {@link #Update} method periodically to service the queued tasks.</summary><playerversion>Flash 9</playerversion>
	public class RxTimerWorker : _root.Object
	{
		/// <summary>
		/// Higher numbers run first; values must be below NUM_PRIORITIES because they index the
		/// task lists directly.
		/// </summary>
		public const uint PRIORITY_LOWEST = 0;
		public const uint PRIORITY_LOW = 1;
		public const uint PRIORITY_NORMAL = 2;
		public const uint PRIORITY_HIGH = 3;
		public const uint PRIORITY_HIGHEST = 4;
		public const uint NUM_PRIORITIES = 5;

		/// <summary>
		/// Each constructor call replaces this, so only the latest worker is reachable here.
		/// </summary>
		public static RxTimerWorker instance;

		/// <summary>
		/// At most this many IO tasks run per Update; extra IO tasks stay queued for the next one.
		/// </summary>
		private const int s_maxIoTasks = 2;

		// Copies of the read and write lists, used to prevent recursion issues
		protected Vector<Vector<WorkerTask>> m_tasksRead;
		/// <summary>
		/// New tasks always go to this list; Update swaps it with the read list so tasks added
		/// during processing are not run in the same pass.
		/// </summary>
		protected Vector<Vector<WorkerTask>> m_tasksWrite;

		// Internal flag to indicate whether or not we're currently processing task items
		protected bool m_processingTasks;

		// A counter to make it easy to check the total number of tasks across all queues
		protected uint m_numTasksQueued;

		// Keeps track of the total number of times the tasks were processed
		protected uint m_totalTicks;

		protected double m_timeSlice = double.NaN;
		protected double m_totalTime = double.NaN;

		/// <summary>
		/// freq and timeSlice are not stored; the slice used is the one passed to Update.
		/// </summary>
		public RxTimerWorker(double freq, double timeSlice) : base()
		{
			instance = this;

			m_tasksRead = new Vector<Vector<WorkerTask>>((uint)(NUM_PRIORITIES), true);
			m_tasksWrite = new Vector<Vector<WorkerTask>>((uint)(NUM_PRIORITIES), true);
			for (int i = 0; i < NUM_PRIORITIES; ++i)
			{
				m_tasksRead[i] = new Vector<WorkerTask>((uint)(0), false);
				m_tasksWrite[i] = new Vector<WorkerTask>((uint)(0), false);
			}
			m_processingTasks = false;
			m_numTasksQueued = 0;
			m_totalTicks = 0;
			m_totalTime = 0;
		}

		/// <summary>Adds a {@link RxTimerWorkerCallback} object to the worker task list. The function will be
		/// called on each update until it reports completion or the task is removed.</summary>
		public virtual void AddTask(uint priority, RxTimerWorkerCallback callback, bool isIoTask = false)
		{
			if (callback != null && callback.m_function != null)
			{
				// -1 marks a callback as not queued; anything else means it is already in a list.
				if (callback.m_priority != -1)
				{
					RxLog.Error("RxTimerWorker.AddTask(): A task can only be added to the task list once!");
					return;
				}
				
				callback.m_priority = (int) priority;
				
				var task = new WorkerTask();
				task.m_callback = callback;
				task.m_isIoTask = isIoTask;

				m_tasksWrite[priority].push(task);
				m_numTasksQueued++;
			}
		}
		
		/// <summary>Removes a specified task from the worker task list.</summary>
		public virtual void RemoveTask(RxTimerWorkerCallback callback)
		{
			// During Update the lists are being walked, so removal only marks the callback; Update
			// drops it when it reaches it.
			if (m_processingTasks)
			{
				if (callback != null)
					callback.m_priority = -1;
			}
			else
			{
				for (int i = 0; i < (int)NUM_PRIORITIES; i++)
				{
					if (RemoveTaskFromArray(m_tasksWrite[i], callback))
						break;
				}
			}
		}
		
		/// <summary>Changes the priority level of a queued item.</summary><param name="callback">The task item to modify.</param><param name="priority">The new priority level, or one of the {@link #PRIORITY_LOWEST} through {@link #PRIORITY_HIGHEST} constants.</param><returns>A boolean indicating whether or not the item was found and updated.</returns>
		public virtual bool ChangeTaskPriority(RxTimerWorkerCallback callback, uint priority)
		{
			if (m_processingTasks)
			{
				// This message names ClearTasks although it comes from ChangeTaskPriority.
				RxLog.Error("RxTimerWorker.ClearTasks() cannot be called while processing tasks within RxTimerWorker.Update()!");
				return false;
			}

			// A callback not currently queued cannot be moved.
			if (callback.m_priority == -1)
				return false;
			
			if (callback.m_priority == priority)
				return true;
			
			// Get the old priority list
			var old_priority = m_tasksWrite[callback.m_priority];
			
			// Scan the list to find the item in question
			for (int i=0; i<(int)old_priority.length; i++)
			{
				// Get the item
				var task = old_priority[i];
				
				// Check for a match
				if (task != null && task.m_callback == (object)callback)
				{
					// Remove the item from the old queue
					old_priority.splice(i, (uint)1);
					
					// Assign the new priority and add to that list
					task.m_callback.m_priority = (int) priority;
					// The moved task goes to the end of its new priority list.
					m_tasksWrite[priority].push(task);
					
					// Return true because the task was found and moved to the new list
					return true;
				}
			}
			
			// Didn't find the item, so return false
			return false;
		}
		
		/// <summary>Clears the task queue.</summary>
		public virtual void ClearTasks()
		{
			if (m_processingTasks)
			{
				RxLog.Error("RxTimerWorker.ClearTasks() cannot be called while processing tasks within RxTimerWorker.Update()!");
				return;
			}

			for (int i = 0; i < (int)NUM_PRIORITIES; i++)
			{
				foreach (var item in m_tasksWrite[i])
				{
					if (item != null)
						item.m_callback.m_priority = -1;
				}
				
				m_tasksWrite[i].length = 0;
			}
			
			m_numTasksQueued = 0;
		}
		
		/// <summary>Completes any and all tasks in the task queue, then clears it.</summary>
		public virtual void FinishTasks()
		{
			// An effectively unlimited slice lets every queued task run once, not until done;
			// ClearTasks then drops whatever remains.
			Update(double.MaxValue);
			ClearTasks();
		}
		
		/// <summary>Retrieves the number of {@link RxTimerWorkerCallback} items awaiting execution.</summary>
		public virtual uint GetNumTasks()
		{
			return m_numTasksQueued;
		}

		/// <summary>Retrieves the total number of times processing tasks has occurred.</summary>
		public virtual uint GetTotalTicks()
		{
			return m_totalTicks;
		}

		/// <summary>Retrieves the total number of milliseconds that this engine has spent
		/// processing the tasks in the list.</summary>
		public virtual double GetTotalTime()
		{
			return m_totalTime;
		}
		
		/// <summary>Retrieves whether or not this task worker executes in the background.</summary>
		public virtual bool IsAsynchronous()
		{
			// Always true here.
			return true;
		}
		
		/// <summary>Executes each worker task in the task list, from the highest priority to the lowest. If you are
		/// using this class directly, you should call this function periodically.</summary><param name="timeSlice">The maximum number of milliseconds per tick that can be applied to the callbacks.</param>
		public virtual void Update(double timeSlice)
		{
			// If there's nothing to do return immediately
			if (m_numTasksQueued == 0)
				return;

			// Set before the swap so RemoveTask and the guarded methods see that lists are in use.
			m_processingTasks = true;

			m_timeSlice = timeSlice;
			
			// Track the amount of time it takes to process each item
			var startTime = (uint)flash.utils.getTimer_fn.getTimer();
			var totalTaskTime = 0u;
			var averageTimePerTask = 0.0;
			var tasksExecuted = 0u;
			var timeExceeded = false;
			var numIoTasks = 0;

			// Swap the read and write task lists to prevent recursion issues
			var tmp = m_tasksRead;
			m_tasksRead = m_tasksWrite;
			// After the swap, tasks added by callbacks land in the now-empty write list and wait
			// for the next Update.
			m_tasksWrite = tmp;

			// Start with high priority, and cycle down to lowest priority
			for (int priority = (int)NUM_PRIORITIES - 1; priority >= 0; priority--)
			{
				var list = m_tasksRead[priority];
				
				for (int i = 0; i < (int) list.length; i++)
				{
					// Get the next task
					var task = list[i];
					
					// If the task has been removed, continue
					if (task == null)
						continue;
						
					// Extract the callback from the task
					var callback = task.m_callback;
										
					// Extract the io-task value. If io tasks are tagged, they must adhere
					// to the s_maxIoTasks restriction.
					var isIoTask = task.m_isIoTask;
					
					// If this task is IO-oriented and we can't currently execute IO tasks,
					// ignore it
					if (isIoTask)
					{
						// Skipped IO tasks keep their place and are carried over unchanged.
						if (numIoTasks >= s_maxIoTasks)
							continue;
							
						numIoTasks++;
					}

					// Remaining budget for this callback; a negative remainder is not clamped
					// before conversion.
					callback.m_timeSlice = PSConverter.ToUInt(m_timeSlice - totalTaskTime);
					
					// Perform the operation
					if (callback.m_function == null || callback.m_priority == -1)
					{
						// The task has been removed, so mark it for cleanup later
						list[i] = null;
						// Marked-removed tasks are nulled here and dropped during the carry-over
						// below.
						m_numTasksQueued = PSConverter.ToUInt(m_numTasksQueued - 1.0);
					}
					else if (PSConverter.ToBoolean(callback.m_function.DynamicInvoke(callback)))
					{
						// The task claims it's complete, so mark it for cleanup later
						callback.m_priority = -1;
						list[i] = null;
						m_numTasksQueued = PSConverter.ToUInt(m_numTasksQueued - 1.0);
					}

					// Timing is cumulative from the start of this Update, in milliseconds.
					totalTaskTime = PSConverter.ToUInt((double)flash.utils.getTimer_fn.getTimer() - (double)startTime);
					tasksExecuted++;
					// Example: 12 ms over 4 tasks averages 3 ms, so with a 14 ms slice processing
					// stops because 12 + 3 exceeds 14.
					averageTimePerTask = (double) totalTaskTime / (double) tasksExecuted;

					// Check if we need to stop processing tasks
					if (totalTaskTime + averageTimePerTask > m_timeSlice)
					{
						// At least one task always runs per Update, even when the slice is 0.
						timeExceeded = true;
						break;
					}
				}
				
				if (timeExceeded)
					break;
			}
			
			// At this point, the worker task list is either empty or whatever was in
			// the process of executing a few milliseconds ago. Move any new items to
			// the top of the read list, and also delete any null entries in the worker
			// task list.
			for (int priority = (int) NUM_PRIORITIES - 1; priority >= 0; priority--)
			{
				var list = m_tasksRead[priority];
				
				if (list.length > 0)
				{
					// Walking backwards with unshift keeps the old order and places carried-over
					// tasks ahead of any added during this pass.
					for (int i = (int)list.length - 1; i >=0 ; i--)
					{
						if (list[i] != null)
							m_tasksWrite[priority].unshift(list[i]);
					}
						
					m_tasksRead[priority].length = 0;
				}
			}
			
			// Keep track of total runtime
			m_totalTicks++;
			m_totalTime += (double)flash.utils.getTimer_fn.getTimer() - (double)startTime;
			
			m_processingTasks = false;
		}
		
		///////////////////////////////////////////////////////////////////////
		// Helpers
		///////////////////////////////////////////////////////////////////////
		
		private bool RemoveTaskFromArray(Vector<WorkerTask> tasks, RxTimerWorkerCallback callback)
		{
			// Removes only the last matching entry in this list.
			for (int i = (int)tasks.length-1; i >= 0; i--)
			{
				var task = tasks[i];
				
				if (task != null && task.m_callback == (object)callback)
				{
					tasks.splice(i, (uint)1);
					callback.m_priority = -1;
					m_numTasksQueued = PSConverter.ToUInt(m_numTasksQueued - 1.0);
					return true;
				}
			}
			
			return false;
		}
	}

}
