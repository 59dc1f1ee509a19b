/*
 * Dialog that owns its own UI render group. The group is created on the first add to the stage and
 * given an initial text renderer size for each of three layers. It is then pushed down to all
 * children and registered with the UI stage at the panel's root layer index. Cleanup unregisters
 * and drops the group, so a later add builds a new one. Text input skin parts are registered with
 * the text input manager as they are added, and renaming the panel also renames its group.
 */
using game.graphics.away3d;
using game.ui3d.core;
using game.ui3d.graphics;
using PlayScript;
namespace game.ui3d.controls
{
    public class RxPanel : RxDialog
    {
        public RxPanel(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
        {
            this.m_renderGroup = null;
            this.SetBackKeyEnabled(true);
        }

        public override string name
        {
            set
            {
                base.name = value;
                if (this.m_renderGroup != null)
                {
                    // Keeps the group's name in step with the panel's once a group exists.
                    this.m_renderGroup.name = value;
                }
            }
        }

        protected override void _OnSkinPartAdded(string name, RxUI3DElement element)
        {
            base._OnSkinPartAdded(name, element);
            if (element is RxTextInput)
            {
                RxTextInputManager.instance.RegisterTextInput(element as RxTextInput);
            }
        }

        protected virtual int GetTextRendererSizeForLayer(int layerIndex)
        {
            // Subclasses can return a different size per layer; every layer gets 128 by default.
            return 128;
        }

        protected override void OnAddedToStage()
        {
            if (this.m_renderGroup == null)
            {
                this.m_renderGroup = new RxUIRenderGroup(RxRenderer.GetInstance().GetStage3DProxy());
                this.m_renderGroup.name = this.name;
                for (int layerIndex = 0; layerIndex < 3; layerIndex++)
                {
                    this.m_renderGroup.SetInitialTextRendererSize(layerIndex, this.GetTextRendererSizeForLayer(layerIndex));
                }
                this.SetRenderGroup(this.m_renderGroup, true);
            }
            base.OnAddedToStage();
            // Registration runs on every add to the stage, while the group itself is created only
            // when none exists.
            RxUI3DStage.instance.RegisterRenderGroup(this.m_renderGroup, this.GetIndexOfRootLayer());
        }

        protected override void _CleanUp()
        {
            base._CleanUp();
            // Dispose is safe to reach repeatedly: once the group has been unregistered and
            // cleared, later calls do nothing.
            this.Dispose();
        }

        public virtual void Dispose()
        {
            if (this.m_renderGroup != null)
            {
                RxUI3DStage.instance.UnregisterRenderGroup(this.m_renderGroup);
                this.m_renderGroup = null;
            }
        }

        public override void SetRenderGroup(RxUIRenderGroup group, bool recurse)
        {
            if (recurse && this.m_children != null)
            {
                for (int childIndex = 0; childIndex < this.numChildren; childIndex++)
                {
                    // Children receive the panel's own group rather than the group argument.
                    // Nothing happens when recurse is false or there are no children.
                    this.m_children[childIndex].SetRenderGroup(this.m_renderGroup, true);
                }
            }
        }
    }
}
