/*
 * Keeps a stack of 128 KiB byte blocks linked through m_next and tracks a shared byte count in
 * avail; Use releases blocks from the top of that stack. BeginLevel sets a Date to a negative
 * time, checks whether the same time comes back, records any mismatch in s_modified and then
 * forces a collection. GetAllocationBudget returns -1 unless that flag was set.
 */
using System;
using flash.utils;
using ActionScriptDate = _root.Date;
using PlayScript.DynamicRuntime;
using _root;

namespace engine.core
{
public class RxGcModerator : _root.Object
{
public static double s_allocationBudgetFraction = double.NaN;

public static double s_remainingMajorAllocationBudget = double.NaN;

private const uint targetAvail = 8388608;

private const uint blockSize = 131072;

private ByteArray m_bytes;

private RxGcModerator m_next;

private static RxGcModerator top = null;

private static uint avail = 0;

private static bool s_modified = false;

/// <summary>
/// Allocates one block and links it above next, so a chain of instances forms the stack that top
/// points to.
/// </summary>
public RxGcModerator(RxGcModerator next) : base()
{

this.m_bytes = new ByteArray();

this.m_bytes.length = RxGcModerator.blockSize;

this.m_next = next;
}

private static ActionScriptDate s_date = new ActionScriptDate(null);

/// <summary>
/// Returns false without releasing anything when avail is short. Otherwise it drops whole blocks:
/// for 200000 bytes, nbytes goes 200000, 68928, 0, which releases two blocks and lowers avail by
/// 262144.
/// </summary>
public static bool Use(uint nbytes)
{
if (RxGcModerator.avail < nbytes)
{
return false;
}

while (nbytes > 0)
{
if (RxGcModerator.top == null)
{
break;
}

RxGcModerator released = RxGcModerator.top;

RxGcModerator.top.m_bytes.clear();

RxGcModerator.top.m_bytes = null;

RxGcModerator.top = released.m_next;

RxGcModerator.avail = RxGcModerator.avail - RxGcModerator.blockSize;

nbytes = nbytes > RxGcModerator.blockSize ? nbytes - RxGcModerator.blockSize : 0;
}

return true;
}

public static void BeginLevel()
{
ActionScriptDate date = new ActionScriptDate(null);

double time = -4;

date.setTime(time);

// s_modified is only ever set here and never cleared, so after one mismatch every later
// GetAllocationBudget call returns the budget field.
if (date.getTime() != time)
{
RxGcModerator.s_modified = true;
}

RxLog.Debug("checking for modified gc: " + PSConverter.ImplicitToString(RxGcModerator.s_modified));

RxSystemMemory.Collect();
}

public static double GetAllocationBudget()
{
if (!RxGcModerator.s_modified)
{
return -1;
}

return RxGcModerator.s_remainingMajorAllocationBudget;
}

public static void Update()
{
}
}
}
