using _root;
using engine.graphics;
using engine.graphics.animation;
using engine.math;

namespace away3d
{
	/// <summary>
	/// What a shader family reads from a drawn part of a mesh: its world transform, its GPU mesh
	/// and the skeleton pose that skins it (null when not animated).
	/// </summary>
	public interface IRenderable
	{
		RxMatrix4x4 sceneTransform { get; }

		RxMesh mesh { get; }

		RxSkeletonAnimationState animationState { get; }
	}
}
