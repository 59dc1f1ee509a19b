/*
 * Drives an on-screen profiler overlay. A numeric mode passed to SetState decides which of four
 * text fields are enabled, sized and attached to the stage: timing and memory for a per-frame
 * profiler, and timing and memory for an accumulating profiler. Each call to UpdateTextFields then
 * fills the shown fields with text for that mode. A timing record is closed and restarted on every
 * update outside the idle and sampling modes, and its average and deviation feed the
 * frames-per-second lines. The asset mode writes its report to the log instead of the fields, then
 * drops back to the idle mode.
 */
using System;
using _root;
using away3d;
using engine.asset;
using engine.core;
using engine.graphics;
using engine.graphics.resources;
using engine.network;
using engine.profile;
using flash.display;
using flash.system;
using game.graphics;
using game.graphics.away3d;
using game.graphics.vfx;
using game.network;

namespace game.core
{
    /// <summary>
    /// Profiler overlay controller that owns one per-frame and one accumulating dual profiler, plus
    /// the timing record used for frame-rate figures; the constructor stores the newest instance in
    /// the static instance field.
    /// </summary>
    public class RxProfilerState : _root.Object
    {
        /// <summary>
        /// Builds both dual profilers with the same font, styles all four text fields alike, and
        /// ends in PROFILE_NONE with the first timing interval already started; a null fontName
        /// falls back to "Courier".
        /// </summary>
        public RxProfilerState(Stage stage, string fontName)
        {
            // Spike threshold read from launch parameters and handed to the timing record, which
            // uses it when it reports spikeAvg.
            double threshold = RxLaunchParameters.GetNumber("spikeThresholdPercent");
            m_appMemory = double.NaN;
            // Assigned before any other setup, so the static reference points at this object even
            // while construction is still in progress.
            instance = this;
            m_stage = stage;
            if (fontName == null)
                fontName = "Courier";
            m_frameDualProfiler = new RxDualProfiler(fontName);
            m_accumDualProfiler = new RxDualProfiler(fontName);
            m_minTimingProfileData = new RxTimingProfileData(threshold);
            m_resetFrameRateStats = false;
            RxTimingProfiler frameTimingProfiler = m_frameDualProfiler.GetTimingProfiler();
            RxMemoryProfiler frameMemoryProfiler = m_frameDualProfiler.GetMemoryProfiler();
            RxTimingProfiler accumTimingProfiler = m_accumDualProfiler.GetTimingProfiler();
            RxMemoryProfiler accumMemoryProfiler = m_accumDualProfiler.GetMemoryProfiler();
            // All four fields get the same colour arguments, so the frame and accumulating
            // overlays look the same whichever mode shows them.
            frameTimingProfiler.GetTextField().SetColors(0xFFFFFF, 0, 0x808080, 0.8);
            frameMemoryProfiler.GetTextField().SetColors(0xFFFFFF, 0, 0x808080, 0.8);
            accumTimingProfiler.GetTextField().SetColors(0xFFFFFF, 0, 0x808080, 0.8);
            accumMemoryProfiler.GetTextField().SetColors(0xFFFFFF, 0, 0x808080, 0.8);

            // Frame profilers start disabled and accumulating profilers start enabled. SetState
            // only ever toggles the frame pair, so the accumulating pair stays enabled from here
            // on.
            m_frameDualProfiler.GetTimingProfiler().Enable(false);
            m_frameDualProfiler.GetMemoryProfiler().Enable(false);
            m_accumDualProfiler.GetTimingProfiler().Enable(true);
            m_accumDualProfiler.GetMemoryProfiler().Enable(true);
            // Must run after m_stage and both profilers are assigned, because SetState reads them
            // to compare current stage membership; on a fresh object it removes nothing and adds
            // nothing.
            SetState(PROFILE_NONE, null);
            m_updateCount = 0;

            // Replaces the NaN placeholder with a first reading, so PROFILE_FRAME has a value to
            // show before its first periodic refresh.
            m_appMemory = flash.system.System.privateMemory;
            m_appMemoryUpdateFrames = 120;
            // Opens the first timing interval; UpdateTextFields closes it with End and opens the
            // next one with Start on each profiled update.
            m_minTimingProfileData.Start("min");
            m_traceOnce = false;
        }

        public virtual RxDualProfiler GetAccumDualProfiler()
        {
            return m_accumDualProfiler;
        }

        public virtual RxDualProfiler GetFrameDualProfiler()
        {
            return m_frameDualProfiler;
        }

        public virtual uint GetState()
        {
            return m_state;
        }

        /// <summary>
        /// Only raises a flag. The stats are cleared on the next UpdateTextFields call outside
        /// PROFILE_NONE and PROFILE_SAMPLING, after that call has already read and shown the old
        /// figures.
        /// </summary>
        public virtual void ResetFrameRateStats()
        {
            m_resetFrameRateStats = true;
        }

        public virtual void SetState(uint state, object @params)
        {
            m_state = state;
            // Membership is captured before any change, so the later pass can skip AddToStage for
            // a field already on stage and RemoveFromStage for one that is already off.
            bool frameTimeCurrentlyVisible = m_frameDualProfiler.GetTimingProfiler().IsChildOfStage(m_stage);
            bool frameMemoryCurrentlyVisible = m_frameDualProfiler.GetMemoryProfiler().IsChildOfStage(m_stage);
            bool accumTimingCurrentlyVisible = m_accumDualProfiler.GetTimingProfiler().IsChildOfStage(m_stage);
            bool accumMemoryCurrentlyVisible = m_accumDualProfiler.GetMemoryProfiler().IsChildOfStage(m_stage);
            bool frameTimeVisible = false;
            bool frameMemoryVisible = false;
            bool accumTimeVisible = false;
            bool accumMemoryVisible = false;
            // Each branch below sets all four visibility flags explicitly, so no earlier mode's
            // choice carries over.
            if (m_state == PROFILE_NONE)
            {
                m_frameDualProfiler.GetTimingProfiler().Enable(false);
                m_frameDualProfiler.GetMemoryProfiler().Enable(false);
                frameTimeVisible = false;
                frameMemoryVisible = false;
                accumTimeVisible = false;
                accumMemoryVisible = false;
            }
            else if (m_state == PROFILE_FRAME)
            {
                m_frameDualProfiler.GetTimingProfiler().Enable(true);
                m_frameDualProfiler.GetMemoryProfiler().Enable(true);
                frameTimeVisible = true;
                frameMemoryVisible = true;
                accumTimeVisible = false;
                accumMemoryVisible = false;
                m_frameDualProfiler.GetTimingProfiler().GetTextField().SetDimensions(0, 0, 360, 380);
                m_frameDualProfiler.GetMemoryProfiler().GetTextField().SetDimensions(360, 0, 500, 380);
            }
            else if (m_state == PROFILE_FRAME_MIN)
            {
                // Minimal mode shows the frame fields while the frame profilers stay disabled;
                // UpdateTextFields fills these fields directly with one line each.
                m_frameDualProfiler.GetTimingProfiler().Enable(false);
                m_frameDualProfiler.GetMemoryProfiler().Enable(false);
                frameTimeVisible = true;
                frameMemoryVisible = true;
                accumTimeVisible = false;
                accumMemoryVisible = false;
                // High-resolution screens get larger fields, 28 instead of 20 in the fourth value,
                // presumably so the larger text still fits in a single line.
                if (RxScreenDPI.IsHiRes())
                {
                    m_frameDualProfiler.GetTimingProfiler().GetTextField().SetDimensions(0, 0, 520, 28);
                    m_frameDualProfiler.GetMemoryProfiler().GetTextField().SetDimensions(520, 0, 700, 28);
                }
                else
                {
                    m_frameDualProfiler.GetTimingProfiler().GetTextField().SetDimensions(0, 0, 310, 20);
                    m_frameDualProfiler.GetMemoryProfiler().GetTextField().SetDimensions(310, 0, 370, 20);
                }
            }
            else if (m_state == PROFILE_ACCUM)
            {
                // Frame profilers are switched off here, but the accumulating pair is left enabled
                // as set by the constructor, and only its fields are shown.
                m_frameDualProfiler.GetTimingProfiler().Enable(false);
                m_frameDualProfiler.GetMemoryProfiler().Enable(false);
                frameTimeVisible = false;
                frameMemoryVisible = false;
                accumTimeVisible = true;
                accumMemoryVisible = true;
                m_accumDualProfiler.GetTimingProfiler().GetTextField().SetDimensions(0, 0, 300, 360);
                m_accumDualProfiler.GetMemoryProfiler().GetTextField().SetDimensions(300, 0, 430, 360);
            }
            else if (m_state == PROFILE_MISC)
            {
                m_frameDualProfiler.GetTimingProfiler().Enable(true);
                m_frameDualProfiler.GetMemoryProfiler().Enable(true);
                frameTimeVisible = true;
                frameMemoryVisible = true;
                accumTimeVisible = false;
                accumMemoryVisible = false;
                m_frameDualProfiler.GetTimingProfiler().GetTextField().SetDimensions(0, 0, 330, 300);
                m_frameDualProfiler.GetMemoryProfiler().GetTextField().SetDimensions(330, 0, 580, 300);
            }
            else if (m_state == PROFILE_POOL)
            {
                // Only the timing field goes on stage in pool mode; the memory profiler is still
                // enabled and sized.
                m_frameDualProfiler.GetTimingProfiler().Enable(true);
                m_frameDualProfiler.GetMemoryProfiler().Enable(true);
                frameTimeVisible = true;
                frameMemoryVisible = false;
                accumTimeVisible = false;
                accumMemoryVisible = false;
                m_frameDualProfiler.GetTimingProfiler().GetTextField().SetDimensions(0, 0, 350, 400);
                m_frameDualProfiler.GetMemoryProfiler().GetTextField().SetDimensions(360, 0, 300, 400);
            }
            else if (m_state == PROFILE_ASSETS)
            {
                m_frameDualProfiler.GetTimingProfiler().Enable(true);
                m_frameDualProfiler.GetMemoryProfiler().Enable(true);
                frameTimeVisible = true;
                frameMemoryVisible = true;
                accumTimeVisible = false;
                accumMemoryVisible = false;
                m_frameDualProfiler.GetTimingProfiler().GetTextField().SetDimensions(0, 0, 640, 450);
                m_frameDualProfiler.GetMemoryProfiler().GetTextField().SetDimensions(640, 0, 360, 450);
            }
            else if (m_state == PROFILE_SAMPLING)
            {
                m_frameDualProfiler.GetTimingProfiler().Enable(false);
                m_frameDualProfiler.GetMemoryProfiler().Enable(false);
                frameTimeVisible = false;
                frameMemoryVisible = false;
                accumTimeVisible = false;
                accumMemoryVisible = false;
                uint samplingType = PlayScript.DynamicRuntime.PSConverter.ToUInt(@params);
            }
            else if (m_state == PROFILE_NETWORK)
            {
                m_frameDualProfiler.GetTimingProfiler().Enable(true);
                m_frameDualProfiler.GetMemoryProfiler().Enable(true);
                frameTimeVisible = true;
                frameMemoryVisible = true;
                accumTimeVisible = false;
                accumMemoryVisible = false;
                m_frameDualProfiler.GetTimingProfiler().GetTextField().SetDimensions(0, 0, 380, 340);
                m_frameDualProfiler.GetMemoryProfiler().GetTextField().SetDimensions(380, 0, 380, 340);
            }
            // Each of the four blocks adds a field only when it is wanted and not already present,
            // and removes it only when it is unwanted and currently present. Fields that are
            // already in the right place are not touched.
            if (frameTimeVisible && !frameTimeCurrentlyVisible)
            {
                m_frameDualProfiler.GetTimingProfiler().AddToStage(m_stage);
            }
            else if (!frameTimeVisible)
            {
                if (frameTimeCurrentlyVisible)
                    m_frameDualProfiler.GetTimingProfiler().RemoveFromStage(m_stage);
            }
            if (frameMemoryVisible && !frameMemoryCurrentlyVisible)
            {
                m_frameDualProfiler.GetMemoryProfiler().AddToStage(m_stage);
            }
            else if (!frameMemoryVisible)
            {
                if (frameMemoryCurrentlyVisible)
                    m_frameDualProfiler.GetMemoryProfiler().RemoveFromStage(m_stage);
            }
            if (accumTimeVisible && !accumTimingCurrentlyVisible)
            {
                m_accumDualProfiler.GetTimingProfiler().AddToStage(m_stage);
            }
            else if (!accumTimeVisible)
            {
                if (accumTimingCurrentlyVisible)
                    m_accumDualProfiler.GetTimingProfiler().RemoveFromStage(m_stage);
            }
            if (accumMemoryVisible && !accumMemoryCurrentlyVisible)
            {
                m_accumDualProfiler.GetMemoryProfiler().AddToStage(m_stage);
            }
            else if (!accumMemoryVisible)
            {
                if (accumMemoryCurrentlyVisible)
                    m_accumDualProfiler.GetMemoryProfiler().RemoveFromStage(m_stage);
            }
            // Set only for the asset view. On the next UpdateTextFields call this flag returns
            // the state to PROFILE_NONE, so the asset report is logged for a single update.
            m_traceOnce = m_state == PROFILE_ASSETS;
        }

        /// <summary>
        /// Renders the current mode's text. The frame-rate figures come from the timing record,
        /// closed and reopened here, and the other figures are read from the renderer, scene,
        /// system memory and static counters. After any mode other than PROFILE_NONE and
        /// PROFILE_SAMPLING, the frame profiler's data is cleared so the next call starts fresh. A
        /// pending one-shot asset trace then returns the state to PROFILE_NONE.
        /// </summary>
        public virtual void UpdateTextFields(RxRenderer renderer, RxScene scene)
        {
            // The proxy and virtual texture are fetched before the idle check, so renderer must be
            // non-null even in PROFILE_NONE.
            Stage3DProxy proxy = renderer.GetStage3DProxy();
            RxVirtualTexture virtualTexture = renderer.GetVirtualTexture();
            // In PROFILE_NONE the timing interval opened by the last Start is neither closed nor
            // reopened, so the next profiled update closes a span that includes the idle period.
            if (m_state == PROFILE_NONE)
                return;
            if (m_state != PROFILE_SAMPLING)
            {
                RxTimingProfiler frameTimingProfiler = m_frameDualProfiler.GetTimingProfiler();
                RxMemoryProfiler frameMemoryProfiler = m_frameDualProfiler.GetMemoryProfiler();

                // End must come before the getters so the interval just finished is counted, and
                // Start below must follow ResetFrameRateStats so a reset does not wipe the new
                // interval.
                m_minTimingProfileData.End();
                double average = m_minTimingProfileData.GetDisplayAverage();
                double stdDev = m_minTimingProfileData.GetDisplayStdDev();
                double spikeAvg = m_minTimingProfileData.GetSpikeStdDevAverage();
                // Frame time in ms is turned into frames per second, and fpsMin becomes the fps
                // drop for a frame one deviation slower. Example: average 20 ms and stdDev 5 ms
                // give fps 50, then 1000/25 = 40, so fpsMin = 10. An average of 0 gives an
                // infinite fps rather than an exception, since the division is done in doubles.
                double fps = 1000.0 / average;
                double fpsMin = 1000.0 / (average + stdDev);
                fpsMin = fps - fpsMin;
                // The flag is cleared before ResetStats, so one ResetFrameRateStats call produces
                // exactly one reset.
                if (m_resetFrameRateStats)
                {
                    m_resetFrameRateStats = false;
                    m_minTimingProfileData.ResetStats();
                }
                m_minTimingProfileData.Start("min");

                double freeMemory = flash.system.System.freeMemory;
                double totalMemory = flash.system.System.totalMemoryNumber;
                double allocationBudget = RxGcModerator.GetAllocationBudget();

                // Update timing profilers and memory profilers
                if (m_state == PROFILE_FRAME)
                {
                    // The counter advances only in PROFILE_FRAME, and private memory is re-read
                    // every m_appMemoryUpdateFrames of those updates (120, 240, ...). In between,
                    // the cached value is shown.
                    m_updateCount++;
                    if (m_updateCount % m_appMemoryUpdateFrames == 0)
                    {
                        m_appMemory = flash.system.System.privateMemory;
                    }
                    m_frameDualProfiler.ClearTextField();
                    frameTimingProfiler.GetTextField().AddText("fps: " + Number.toFixed(fps, 1) + " [" + Number.toFixed(fpsMin, 1) + "] (" + Number.toFixed(average, 1) + " ms [" + Number.toFixed(stdDev, 1) + " ms])\n");
                    frameTimingProfiler.GetTextField().AddText("spikesAvg: " + Number.toFixed(spikeAvg, 1) + " ms\n\n");
                    frameMemoryProfiler.GetTextField().AddText("total: " + RxSystemMemory.ToSizeString(totalMemory, 1) + ", free: " + RxSystemMemory.ToSizeString(freeMemory, 1) + ", app: " + RxSystemMemory.ToSizeString(m_appMemory, 1) + "\n\n");
                    // Runs after the header lines are added, so the profiler's own output comes
                    // after the fps, spike and memory lines in both fields.
                    m_frameDualProfiler.UpdateTextField("timing:\n", "memory:\n", false, true);
                }
                else if (m_state == PROFILE_FRAME_MIN)
                {
                    m_frameDualProfiler.ClearTextField();
                    frameTimingProfiler.GetTextField().AddText("fps: " + Number.toFixed(fps, 1) + " [" + Number.toFixed(fpsMin, 1) + "] (" + Number.toFixed(average, 1) + " ms [" + Number.toFixed(stdDev, 1) + " ms])");
                    frameMemoryProfiler.GetTextField().AddText("total: " + RxSystemMemory.ToSizeString(totalMemory, 1) + ", free: " + RxSystemMemory.ToSizeString(freeMemory, 1));
                    // A negative budget is left out; a NaN budget is also left out, because the
                    // comparison is false.
                    if (allocationBudget >= 0.0)
                    {
                        frameMemoryProfiler.GetTextField().AddText(", budget: " + RxSystemMemory.ToSizeString(allocationBudget, 1));
                    }
                }
                else if (m_state == PROFILE_ACCUM)
                {
                    // Only the accumulating profiler is refreshed; the frame fields are not
                    // cleared or written in this mode.
                    m_accumDualProfiler.UpdateTextField(null, null, true, false);
                }
                else if (m_state == PROFILE_MISC)
                {
                    m_frameDualProfiler.ClearTextField();

                    frameTimingProfiler.GetTextField().AddText("fps: " + Number.toFixed(fps, 1) + " (" + Number.toFixed(average, 1) + " ms)\n\n");
                    frameMemoryProfiler.GetTextField().AddText("total: " + RxSystemMemory.ToSizeString(totalMemory, 1) + ", free: " + RxSystemMemory.ToSizeString(freeMemory, 1) + "\n\n");
                    frameTimingProfiler.GetTextField().AddText("stream loads: " + virtualTexture.GetNumTextureLoads() + ", decodes: " + virtualTexture.GetNumTextureDecodes() + "\n       uploads: " + virtualTexture.GetNumTextureUploads() + ", reuse: " + virtualTexture.GetNumTextureReuse() + "\n");
                    RxTimerWorker worker = renderer.GetWorker();
                    uint total = worker.GetTotalTicks();
                    double totalTime = worker.GetTotalTime();
                    // Both operands end up as double, so zero ticks give NaN (0/0) or infinity
                    // instead of a divide-by-zero exception.
                    double averageTime = totalTime / total;
                    frameTimingProfiler.GetTextField().AddText("worker: " + total + ", " + Number.toFixed(totalTime, 0) + " ms (avg: " + Number.toFixed(averageTime, 2) + " ms)\n");
                    frameTimingProfiler.GetTextField().AddText("emit[" + game.graphics.particles.RxParticleEmitter.GetEmitCount() + "]: " + game.graphics.particles.RxParticleEmitter.GetNumParticlesEmitted() + " particles in " + game.graphics.particles.RxParticleEmitter.GetEmitTime() + " ms\n");
                    frameTimingProfiler.GetTextField().AddText("\n");
                    // Effect count sums opaque, translucent layers 0 and 1, and refracting
                    // effects; light effects are reported separately on the next line.
                    uint vfxCount = scene.GetNumOpaqueFX() + scene.GetNumTranslucentFX(0) + scene.GetNumTranslucentFX(1) + scene.GetNumRefractingFX();
                    // Chain total includes the pool-spawned chains, which are also shown on their
                    // own in brackets.
                    uint chainCount = RxWorldFXChain.GetNumSpawnedChains() + RxWorldFXChain.GetNumPoolSpawnedChains();
                    frameTimingProfiler.GetTextField().AddText("models: " + scene.GetNumModels() + ", lights: " + scene.GetNumLightFX() + ", anim: " + SmoothSkeletonAnimator.s_numAnimators + "\n");
                    frameTimingProfiler.GetTextField().AddText("chains: " + chainCount + " (" + RxWorldFXChain.GetNumPoolSpawnedChains() + " pool), vfx: " + vfxCount + "\n");
                    frameTimingProfiler.GetTextField().AddText("\n");
                    frameTimingProfiler.GetTextField().AddText("clearCalls: " + proxy.GetNumClearCalls() + "\n");
                    frameTimingProfiler.GetTextField().AddText("drawCalls: " + proxy.GetNumDrawCalls() + "\n");
                    frameTimingProfiler.GetTextField().AddText("stateChanges: " + proxy.GetNumStateChanges() + "\n");
                    frameTimingProfiler.GetTextField().AddText("shaderChanges: " + proxy.GetNumShaderChanges() + "\n");
                    frameTimingProfiler.GetTextField().AddText("textureChanges: " + proxy.GetNumTextureChanges() + "\n");
                    frameTimingProfiler.GetTextField().AddText("renderTargetChanges: " + proxy.GetNumRenderTargetChanges() + "\n");
                    frameTimingProfiler.GetTextField().AddText("vertexBufferChanges: " + proxy.GetNumVertexBufferChanges() + "\n");
                }
                else if (m_state == PROFILE_POOL)
                {
                    m_frameDualProfiler.ClearTextField();
                    frameTimingProfiler.GetTextField().AddText("fps: " + Number.toFixed(fps, 1) + " (" + Number.toFixed(average, 1) + " ms)\n\n");
                    frameMemoryProfiler.GetTextField().AddText("total: " + RxSystemMemory.ToSizeString(totalMemory, 1) + ", free: " + RxSystemMemory.ToSizeString(freeMemory, 1) + "\n\n");
                    frameTimingProfiler.GetTextField().AddText("object pools:\n\n");
                    frameTimingProfiler.GetTextField().AddText(RxObjectPool.GetStateString());
                }
                else if (m_state == PROFILE_ASSETS)
                {
                    // The fields are cleared but not refilled in this mode: the report is built
                    // into two strings and sent to the log, so the overlay stays empty for this
                    // update.
                    m_frameDualProfiler.ClearTextField();
                    string str1 = string.Empty;
                    string str2 = string.Empty;
                    str1 += "fps: " + Number.toFixed(fps, 1) + " (" + Number.toFixed(average, 1) + " ms)\n\n";
                    str2 += "total: " + RxSystemMemory.ToSizeString(totalMemory, 1) + ", free: " + RxSystemMemory.ToSizeString(freeMemory, 1) + "\n\n";
                    string results = RxAsset.DumpTypeStats();
                    str1 += results + "\n";
                    Vector<int> resourceCount = RxGPUResource.GetResourceCount();
                    Vector<int> resourceMemory = RxGPUResource.GetResourceMemory();
                    int totalCount = 0;
                    int totalMemory2 = 0;
                    // Sums counts and byte sizes over resource types 0 to 4 into int totals; the
                    // per-type name is fetched but not added to the text.
                    for (int i = 0; i < 5; i++)
                    {
                        string className = RxGPUResource.GetClassNameForResourceType(i);
                        int count = resourceCount[i];
                        int size = resourceMemory[i];
                        totalCount += count;
                        totalMemory2 += size;
                    }
                    str2 += "\nRxRenderTarget: " + RxRenderTarget.GetNumRenderTargets() + " (" + RxSystemMemory.ToSizeString(RxRenderTarget.GetTotalRenderTargetMemory(), 1) + ")\n";
                    str2 += "\ntotal resources: " + totalCount + " (" + RxSystemMemory.ToSizeString(totalMemory2, 1) + ")\n";
                    str2 += "\nframe buffers: " + proxy.backBufferWidth + " x " + proxy.backBufferHeight + " (" + RxSystemMemory.ToSizeString(proxy.GetFrameBufferMemory(), 1) + ")\n";
                    str2 += "\nvirtualTexture: CPU: " + RxSystemMemory.ToSizeString(virtualTexture.GetMemoryUsageCPU(), 1) + ", GPU: " + RxSystemMemory.ToSizeString(virtualTexture.GetMemoryUsageGPU(), 1) + "\n";
                    // GPU total is the resource memory plus the frame buffer memory; the virtual
                    // texture's GPU figure printed above is not part of this sum.
                    str2 += "\ntotal GPU mem: " + RxSystemMemory.ToSizeString(totalMemory2 + proxy.GetFrameBufferMemory(), 1) + "\n";
                    // The memory summary is logged before the fps and asset-type report.
                    RxLog.Info(str2);
                    RxLog.Info(str1);
                }
                else if (m_state == PROFILE_NETWORK)
                {
                    m_frameDualProfiler.ClearTextField();
                    frameTimingProfiler.GetTextField().AddText("fps: " + Number.toFixed(fps, 1) + " (" + Number.toFixed(average, 1) + " ms)\n\n");
                    frameMemoryProfiler.GetTextField().AddText("total: " + RxSystemMemory.ToSizeString(totalMemory, 1) + ", free: " + RxSystemMemory.ToSizeString(freeMemory, 1) + "\n\n");
                    RxSocketStats stats = RxTransactionServer.instance.GetSocketStats();
                    // Averages are recalculated before the per-second fields are read, so those
                    // two lines reflect the latest stats rather than the previous call's.
                    stats.CalculateAverages();
                    string str = string.Empty;
                    str += "Sent Events: " + stats.m_numSendEvents;
                    str += "\nSent Bytes: " + RxSystemMemory.ToSizeString(stats.m_bytesSent, 2);
                    str += "\nLargest Sent: " + RxSystemMemory.ToSizeString(stats.m_largestSend, 2);
                    str += "\nSmallest Sent: " + RxSystemMemory.ToSizeString(stats.m_smallestSend, 2);
                    str += "\n";
                    str += "\nReceived Events: " + stats.m_numReceiveEvents;
                    str += "\nReceived Bytes: " + RxSystemMemory.ToSizeString(stats.m_bytesReceived, 2);
                    str += "\nLargest Received: " + RxSystemMemory.ToSizeString(stats.m_largestReceive, 2);
                    str += "\nSmallest Received: " + RxSystemMemory.ToSizeString(stats.m_smallestReceive, 2);
                    str += "\n";
                    str += "\nAvg Bytes Sent Per Second: " + RxSystemMemory.ToSizeString(stats.m_bytesSentPerSecond, 0);
                    str += "\nAvg Bytes Received Per Second: " + RxSystemMemory.ToSizeString(stats.m_bytesReceivedPerSecond, 0);
                    frameTimingProfiler.GetTextField().AddText(str);

                }
                // Runs after every mode except PROFILE_SAMPLING, including PROFILE_ACCUM and
                // PROFILE_ASSETS, so the frame profiler's data only ever covers one update.
                m_frameDualProfiler.ClearProfileData();
            }
            // Checked after drawing, so the asset view set by SetState is shown once before falling
            // back to PROFILE_NONE.
            if (m_traceOnce)
            {
                m_traceOnce = false;
                SetState(PROFILE_NONE, null);
            }
        }

        // instance
        public static RxProfilerState instance;


        // Data members
        private RxDualProfiler m_accumDualProfiler;

        /// <summary>
        /// Private memory in bytes as last sampled; NaN only before the constructor's first
        /// reading.
        /// </summary>
        private double m_appMemory;

        /// <summary>
        /// Number of PROFILE_FRAME updates between private memory reads; set to 120 by the
        /// constructor.
        /// </summary>
        private uint m_appMemoryUpdateFrames;

        private RxDualProfiler m_frameDualProfiler;

        /// <summary>
        /// Timing record for whole-update intervals; its average, deviation and spike average feed
        /// every fps line.
        /// </summary>
        private RxTimingProfileData m_minTimingProfileData;

        /// <summary>
        /// Deferred reset request, raised by ResetFrameRateStats and consumed by UpdateTextFields.
        /// </summary>
        private bool m_resetFrameRateStats;

        private Stage m_stage;

        /// <summary>
        /// Current mode, one of the PROFILE_ constants; only SetState assigns it.
        /// </summary>
        private uint m_state;

        /// <summary>
        /// Counts PROFILE_FRAME updates only; as a uint it wraps to zero after overflow, which the
        /// modulo test still handles.
        /// </summary>
        private uint m_updateCount;
        /// <summary>
        /// True only between SetState(PROFILE_ASSETS) and the next UpdateTextFields call.
        /// </summary>
        private bool m_traceOnce;
        

        // Constants

        // No profile data is being gathered and all profile text fields are hidden.
        public const uint PROFILE_NONE = 0;
        // Per-frame timing data is being gathered and displayed.
        public const uint PROFILE_FRAME = 1;
        // Per-frame timing data is being gathered and displayed in a minimal format.
        public const uint PROFILE_FRAME_MIN = 2;
        // Accumulative profile data is being gathered and displayed.
        public const uint PROFILE_ACCUM = 3;
        // Miscellaneous data (texture streaming, worker timings) is being gathered and displayed in the frame text fields.
        public const uint PROFILE_MISC = 4;
        // Object pool data is being displayed in the frame text fields.
        public const uint PROFILE_POOL = 5;
        // Asset data is being displayed in the frame text fields.
        public const uint PROFILE_ASSETS = 6;
        // Sampling mode; all profile text fields are hidden.
        public const uint PROFILE_SAMPLING = 7;
        // Networking data is being displayed in the frame text fields.
        public const uint PROFILE_NETWORK = 8;
    }
}
