/*
 * Entry point: it initializes the shared ProgramModel and, only when that succeeds, passes the
 * command-line arguments to its Run method.
 */
namespace Syrilix.Data.Synchronization.Scheduler
{
    public static class Program
    {
        #region Fields and Properties

        private static readonly ProgramModel _model = new ProgramModel();

        #endregion

        #region Methods

        private static void Main(string[] args)
        {
            if (!_model.Initialize())
            {
                return;
            }

            _model.Run(args);
        }

        #endregion
    }
}
