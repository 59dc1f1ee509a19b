namespace game.core
{
	/// <summary>
	/// Bit offsets of the mesh groups in the renderer's bounds display mask. Scene bounds use the
	/// low four bits; the selection (RxBound) views use the four above them, so a value meant for
	/// the selection bounds is shifted left by kSelection.
	/// </summary>
	public class RxEntityMeshTypes : _root.Object
	{
		public const int kSelection = 4;

		public RxEntityMeshTypes()
		{
		}
	}
}
