namespace EvdeFen.Sql {
	/// <summary>
	/// The arguments of a schema transform event (ITransformEvents.FireTransformSchema).
	/// </summary>
	public class TransformEventArgs {
	}
}
