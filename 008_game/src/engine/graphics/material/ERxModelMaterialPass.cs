using _root;

namespace engine.graphics.material
{
	/// <summary>
	/// Pass slots of a model material. Slot 1 is the effect pass that material effects install and
	/// that may hide the base pass, as a fade to transparency does.
	/// </summary>
	public enum ERxModelMaterialPass : uint
	{
		MATERIAL_PASS_TRANSPARENCY = 1
	}
}
