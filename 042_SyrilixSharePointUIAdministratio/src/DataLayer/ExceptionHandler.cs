/*
 * Logs an exception passed in SharedExceptionArgs under the unknown-error category, with its
 * location in the message. An AggregateException is logged through its InnerException, the first
 * of its inner exceptions, in place of the wrapper itself.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.WebControls;
using System.Web.UI.WebControls;
using Microsoft.SharePoint.Utilities;
using Syrilix.SharePoint.UI.Administration.Lists.Security;
using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataLayer
{
    static class ExceptionHandler
    {
        static void LogException(object sender, SharedExceptionArgs args)
        {           
            Exception exToLog = args.Exception;
            if (exToLog is AggregateException)
            {
                var aggEx = exToLog as AggregateException;
                exToLog = aggEx.InnerException;
            }

            Logger.LogError(LogCategory.UnknownError, "Error in " + args.Location, exToLog);
        }
    }
}
