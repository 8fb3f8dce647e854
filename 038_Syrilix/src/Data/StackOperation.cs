/*
 * Stack actions to choose between, with None meaning no action.
 */
namespace Syrilix.Data
{
    internal enum StackOperation
    {
        PushAndSetExpressionBottom,
        CreateLeftHandExpression,
        JustPush,
        HandleNotNot,
        None
    }
}
