/*
 * Raises the transform-schema event with its arguments.
 */
namespace EvdeFen.Sql;

public interface ITransformEvents
{
  void FireTransformSchema(TransformEventArgs args);
}
