/*
 * Holds rolling statistics for one named profiled section, fed by subclasses that store a start
 * and end reading around each measurement. Every End turns end minus start into a value in a
 * 60-slot ring. Running sums let the average and standard deviation cover the latest 60 values
 * without rescanning. Min, max and peak deviation cover everything since the last reset. Display
 * copies of the average and deviation refresh only every 15 values. Starting under a new name
 * clears all statistics, and a snapshot marks itself with a display count of -1.
 */
using System;
using PlayScript;



using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using PlayScript.RegExp;














using engine.math;


namespace engine
{
	namespace profile
	{
		public class RxProfileData : _root.Object
		{
            internal string m_name;
            internal int m_stackDepth;
            internal _root.Vector<double> m_values;
			internal _root.Vector<double> m_squaredDiffs;
			internal int m_cyclicIndex;
			internal int m_valueCount;
			/// <summary>
			/// Counts values since the display copies were last refreshed; -1 instead marks a
			/// snapshot, which subclass ConvertToString methods print as a single reading.
			/// </summary>
			internal int m_displayCount;
			
			private const uint NUM_VALUES_TO_STORE = 60;
            private const uint NUM_VALUES_TO_UPDATE_DISPLAY = 15;
			
			internal double m_valueStart = Double.NaN;
			internal double m_valueEnd = Double.NaN;
			internal double m_totalValue = Double.NaN;
			internal double m_totalSquaredDiff = Double.NaN;
			internal double m_average = Double.NaN;
            internal double m_stdDev = Double.NaN;
            internal double m_valueMin = Double.NaN;
			internal double m_valueMax = Double.NaN;
			internal double m_stdDevMax = Double.NaN;
			internal double m_displayAverage = Double.NaN;
			internal double m_displayStdDev = Double.NaN;
            
            internal _root.Vector<double> m_stdDevSpikes;
			/// <summary>
			/// The fraction of the average that the deviation must exceed to count as a spike; zero
			/// or less disables spike tracking and leaves m_stdDevSpikes null.
			/// </summary>
			internal double m_spikeThresholdPercent = Double.NaN;
			internal double m_totalStdDevSpikes = Double.NaN;
			internal double m_averageStdDevSpikes = Double.NaN;
			internal uint m_spikeCount;
			internal int m_spikeCyclicIndex;
			
			///@param spikeThresholdPercent Number
			public RxProfileData(double spikeThresholdPercent) : base()
			{
				this.m_name = string.Empty;
				this.m_stackDepth = 0;
				this.m_valueStart = 0;
				this.m_valueEnd = 0;
				// These are fixed-length vectors of 60 slots, so the ring can write by index
				// without growing them.
				this.m_values = new _root.Vector<double>(NUM_VALUES_TO_STORE, true);
				this.m_squaredDiffs = new _root.Vector<double>(NUM_VALUES_TO_STORE, true);
				
				this.m_spikeThresholdPercent = spikeThresholdPercent;
				
				if (this.m_spikeThresholdPercent > 0)
				{
					this.m_stdDevSpikes = new _root.Vector<double>(NUM_VALUES_TO_STORE, true);
				}
				else
				{
					this.m_stdDevSpikes = null;
				}
				
				this.ResetStats();
			}
			
			///@param name String
			///@param stackDepth int
			public virtual void Start(string name, int stackDepth = 0)
			{
				// Reusing a slot for a different section name discards the previous section's
				// statistics, while the same name keeps accumulating across rounds.
				if (this.m_name != name)
				{
                    this.ResetStats();
				}
				
				this.m_name = name;
				this.m_stackDepth = stackDepth;
			}
			
			public virtual void End()
			{
				this.UpdateStats();
			}
			
			///@param name String
			public virtual void Snapshot(string name)
			{
				this.m_name = name;
				this.m_displayCount = -1;
			}

			public virtual string GetName()
			{
				return this.m_name;
			}

			public virtual double GetValue()
			{
				return (this.m_valueEnd - this.m_valueStart);
			}

			public virtual double GetAverage()
			{
                return this.m_average;
			}

			public virtual double GetStdDev()
			{
				return this.m_stdDev;
			}

			public virtual double GetValueMin()
			{
                return this.m_valueMin;
			}

			public virtual double GetValueMax()
			{
				return this.m_valueMax;
			}

			public virtual double GetStdDevMax()
			{
				return this.m_stdDevMax;
			}

			public virtual double GetDisplayAverage()
			{
				return this.m_displayAverage;
			}
		
			public virtual double GetDisplayStdDev()
			{
				return this.m_displayStdDev;
			}
			
			public virtual double GetSpikeStdDevAverage()
			{
				return this.m_averageStdDevSpikes;
			}
			
			///@param showStartEnd Boolean
			///@param useAvg
			///@param numDecimal
			public virtual string ConvertToString(bool showStartEnd, bool useAvg, uint numDecimal)
			{
				return null;
			}
			
			public virtual void ResetStats()
			{
				this.m_cyclicIndex = 0;
				this.m_valueCount = 0;
				this.m_totalValue = 0;
				this.m_totalSquaredDiff = 0;
				this.m_average = 0;
				this.m_stdDev = 0;
				// Min starts at the largest double and max at the most negative one, so the first
				// value replaces both.
				this.m_valueMin = Double.MaxValue;
				this.m_valueMax = Double.MinValue;
				this.m_stdDevMax = 0;
				this.m_displayCount = 0;
				this.m_displayAverage = 0;
				this.m_displayStdDev = 0;
				this.m_totalStdDevSpikes = 0;
				this.m_averageStdDevSpikes = 0;
				this.m_spikeCount = 0;
				this.m_spikeCyclicIndex = 0;
			}
			
			private void UpdateStats()
			{
				double value = (this.m_valueEnd - this.m_valueStart);
				
				// The squared difference is taken against the average before this value is
				// counted. It is stored per slot so it can be subtracted again when that slot is
				// overwritten. Example: values 10 then 20 give squared differences 100 (against 0)
				// and 100 (against 10), an average of 15 and a deviation of sqrt(200 / 2) = 10.
				double valuediff = (value - this.m_average);
				double squaredDiff = (valuediff * valuediff);
				
				if (this.m_valueCount < NUM_VALUES_TO_STORE)
				{
					this.m_valueCount++;
				}
				else
				{
					// Once 60 values are held, the oldest value and its squared difference sit in
					// the slot about to be overwritten, so they are removed from the running
					// totals first.
					this.m_totalValue -= this.m_values[(int)this.m_cyclicIndex];
					this.m_totalSquaredDiff -= this.m_squaredDiffs[(int)this.m_cyclicIndex];
				}
				
				this.m_values[(int)this.m_cyclicIndex] = value;
				this.m_squaredDiffs[(int)this.m_cyclicIndex] = squaredDiff;
                this.m_cyclicIndex = (int)(((uint)this.m_cyclicIndex + 1) % NUM_VALUES_TO_STORE);
				
				this.m_totalValue += value;
				this.m_totalSquaredDiff += squaredDiff;
				this.m_average = this.m_totalValue / this.m_valueCount;
				// Square root of the summed squared differences divided by the count, e.g. sum 400
				// over 4 values gives sqrt(100) = 10.
				this.m_stdDev = _root.Math.sqrt(this.m_totalSquaredDiff / this.m_valueCount);
                this.m_valueMin = RxMath.MinNumber(this.m_valueMin, value);
				this.m_valueMax = RxMath.MaxNumber(this.m_valueMax, value);
				this.m_stdDevMax = RxMath.MaxNumber(this.m_stdDevMax, this.m_stdDev);
				this.m_displayCount++;
				
				// After 15 values, the display copies take the current average and deviation and
				// the counter restarts at 0.
				if (this.m_displayCount >= NUM_VALUES_TO_UPDATE_DISPLAY)
				{
					this.m_displayCount = 0;
					this.m_displayAverage = this.m_average;
					this.m_displayStdDev = this.m_stdDev;
				}
				
				// A spike is recorded when the deviation exceeds threshold times average; e.g. a
				// threshold of 0.5 and an average of 20 need a deviation above 10. Spikes go in
				// their own 60-slot ring, whose mean GetSpikeStdDevAverage returns.
				if ((this.m_spikeThresholdPercent > 0) && (this.m_stdDev > (this.m_spikeThresholdPercent * this.m_average)))
				{
					if (this.m_spikeCount < NUM_VALUES_TO_STORE)
					{
						this.m_spikeCount++;
					}
					else
					{
						this.m_totalStdDevSpikes -= this.m_stdDevSpikes[(int)this.m_spikeCyclicIndex];
					}
					
					this.m_stdDevSpikes[(int)this.m_spikeCyclicIndex] = this.m_stdDev;
                    this.m_spikeCyclicIndex = (int)(((uint)this.m_spikeCyclicIndex + 1) % NUM_VALUES_TO_STORE);
					
					this.m_totalStdDevSpikes += this.m_stdDev;
					this.m_averageStdDevSpikes = this.m_totalStdDevSpikes / this.m_spikeCount;
				}
			}
		}
	}
}
