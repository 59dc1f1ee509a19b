using _root;
using away3d;
using engine.graphics.camera;

namespace engine.graphics.renderable
{
	/// <summary>
	/// An object a shader family queues in its renderable lists and later asks to draw itself with
	/// the chosen permutation and pass.
	/// </summary>
	public interface RxIRenderable
	{
		bool IsSkinned();

		bool IsTranslucent(uint passIndex);

		void Render(Stage3DProxy stage3DProxy, uint permutation, uint passIndex, RxCamera3D camera);
	}
}
