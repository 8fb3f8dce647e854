/*
 * Turns failures from remote requests into the program's LO-based errors and either throws or
 * returns them. w is the entry for a caught exception, and it never returns normally. Unless yw.y
 * flags the exception, FromXmlResponse may first rebuild it from the response body. ThrowError
 * then logs it through QS, maps known HTTP failure texts to status codes with FromHttpMessage, and
 * throws. P builds an error from a status code and falls back to the retrystatuscodes setting; M
 * converts any exception without throwing; and every parse goes through a Qh built by
 * CreateParser.
 */
using System;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;



using EvdeFen.Sql;
using EvdeFen.Sql.Storage;

namespace djo250e
{
  internal sealed class ynI
  {
    public static void w(Exception exception, ynO serverInfo, ResponseHandler responseHandler)
    {
      // When yw.y holds, the exception is thrown through yw.P at once, skipping response parsing
      // and the logging in ThrowError.
      bool exceptionThrown = yw.y(exception);
      if (exceptionThrown)
      {
        throw yw.P(exception);
      }

      // Without a handler there is no body to parse, so the original exception goes straight to
      // ThrowError.
      if (responseHandler != null)
      {
        exception = FromXmlResponse(exception, serverInfo.vY(), responseHandler.u(), responseHandler.S().H());
      }
      ThrowError(exception, serverInfo);
    }

    /// <summary>
    /// Asks a parser built with no settings and no alt value to map statusCode, and a null result
    /// triggers the retry-status-code check. Any exception along the way is swallowed and null is
    /// returned, so callers must treat null as no mapped error.
    /// </summary>
    internal static LO P (int statusCode, string response, EvdeFen.Sql.ErrorRecord.Builder builder, NamedValues settings)
    {
      try
      {
        Qh infoStruct = CreateParser((NamedValues)null, (string)null);

        if (builder != null)
        {
          infoStruct.k(builder);
        }

        LO ex = infoStruct.x(statusCode, (Exception)null);

        if (ex == null)
        {
          ex = FromRetryStatusCodes(statusCode, response, builder, settings);
        }

        return ex;
      }
      catch (Exception e)
      {
        return null;
      }
    }

    /// <summary>
    /// Returns an error only when the retrystatuscodes setting passes the TextUtil.jY check and
    /// TextUtil.Eu matches the status code's text against the list from TextUtil.JF. The code,
    /// message and both status properties come from statusCode and response. An LO thrown here is
    /// suppressed and yields null; other exception types propagate.
    /// </summary>
    private static LO FromRetryStatusCodes (int statusCode, string response, EvdeFen.Sql.ErrorRecord.Builder builder, NamedValues settings)
    {
      try
      {
        if (!TextUtil.jY(settings.po("retrystatuscodes")))
        {
          var retryCodes = TextUtil.JF(settings.po("retrystatuscodes"), true);
          if (TextUtil.Eu(retryCodes, TextUtil.jv(statusCode), true))
          {
            return yw.M(builder.WithCode(QS.w(statusCode, 0)).WithProperty("http.status_code", "" + statusCode).WithProperty("exception.code", "" + statusCode).WithMessage(response).Build());
          }
        }
      }
      catch (LO e)
      {
        //Suppress exception
      }

      return null;
    }

    /// <summary>
    /// A non-null tu from the body takes priority and yields a new error carrying the parsed
    /// message and code. Otherwise the parsed message is merged with the original one. When it adds
    /// nothing, or when any step throws, the original exception is returned unchanged.
    /// </summary>
    private static Exception FromXmlResponse(Exception exception, NamedValues settings, string alt, byte[] body)
    {
      try
      {
        string exMessage = TextUtil.rY(exception);

        var responseStruct = CreateParser(settings, alt);
        Tu tu = responseStruct.d(body);
        string message = TextUtil.aT(responseStruct.j(), "");
        string code = responseStruct.x();

        if (tu != null)
        {
          var newXmlEx = yw.M(new EvdeFen.Sql.ErrorRecord.Builder().WithMessage(message).WithProperty("exception.code", code).BuildDefaults());
          yw.cD(newXmlEx, tu);
          return newXmlEx;
        }

        if (!TextUtil.jY(message) && !TextUtil.Es(exMessage, message, true))
        {
          // newMessage stays null when TextUtil.au holds for the two messages, or when exMessage
          // fails the TextUtil.jY check. In that case the parsed message alone is used through
          // yw.N, instead of wrapping the original exception via yw.cj.
          string newMessage = null;
          if (!TextUtil.au(message, exMessage)) {
            if (TextUtil.Es(message, exMessage, true)) {
              newMessage = message;
            } else if (!TextUtil.jY(exMessage)) {
              newMessage = exMessage + " " + message;
            }
          }

          if (newMessage != null) {
            return yw.cj (exception,
                          new EvdeFen.Sql.ErrorRecord.Builder()
                          .WithMessage(newMessage)
                          .WithProperty("exception.code", code)
                          .BuildDefaults());
          }

          return yw.N(new EvdeFen.Sql.ErrorRecord.Builder().WithMessage(message).WithProperty("exception.code", code).BuildDefaults());
        }
      }
      catch (Exception e)
      {
      }

      return exception;
    }

    /// <summary>
    /// Logs first and then throws. A mapped HTTP error wins, then the ExpiredToken case for the
    /// AWSEC2Roles scheme, and otherwise the exception converted by yw.P.
    /// </summary>
    private static void ThrowError (Exception exception, ynO serverInfo)
    {
      string[] ignoredMessages = {
        "Cannot conclude ssl handshake",
        "Socket is closed"
      };

      (new QS(exception, serverInfo.i(), 500)).y("ERROR").i(true).P(ignoredMessages).R();

      LO ex = FromHttpMessage(exception);
      if (ex != null)
      {
        throw ex;
      }

      if ((TextUtil.au(serverInfo.c("AuthScheme"), "AWSEC2Roles")) && TextUtil.Es(TextUtil.rY(exception), "ExpiredToken", false))
      {
        throw yw.H(EvdeFen.Sql.ErrorRecord.FromException(exception).BuildDefaults(), exception);
      }

      throw yw.P(exception);
    }

    /// <summary>
    /// Checks the message against fixed texts in order and keeps the first that matches. For
    /// example, a message matched by "HTTP protocol error. 503" gives code "503", and the
    /// internal-error retry text gives "500". No match returns null, so callers fall through to
    /// their generic handling.
    /// </summary>
    private static LO FromHttpMessage (Exception exception)
    {
      string message = TextUtil.rY(exception);
      string code = null;

      /* Check Messages */
      if (TextUtil.Es(message, "HTTP protocol error. 429", true))
      {
        code = "429";
      }
      else if (TextUtil.Es(message, "HTTP protocol error. 502", true))
      {
        code = "502";
      }
      else if (TextUtil.Es(message, "HTTP protocol error. 503", true))
      {
        code = "503";
      }
      else if (TextUtil.Es(message, "HTTP protocol error. 504", true))
      {
        code = "504";
      }
      else if (TextUtil.Es(message, "HTTP protocol error. 524", true))
      {
        code = "524";
      }
      else if (TextUtil.Es(message, "We encountered an internal error.  Please retry the operation again later.", true))
      {
        code = "500";
      }

      if (!(code == null))
      {
        return yw.M(new ErrorRecord.Builder().WithMessage(message).WithSource(ErrorSource.HTTP).WithProperty("exception.code", code).BuildDefaults());
      }

      return null;
    }

    /// <summary>
    /// Settings are applied to the Qz only when given, and alt goes through TextUtil.aT with an
    /// empty-string fallback before the Qh is built.
    /// </summary>
    private static Qh CreateParser (NamedValues settings, string alt)
    {
      Qz parser = new Qz();

      if (settings != null)
      {
        parser.Vf(settings);
      }
      Qh result = new Qh(TextUtil.aT(alt, ""), parser);

      return result;
    }

    /// <summary>
    /// Ordinal, case-sensitive substring tests on the message after TextUtil.jj; the result is true
    /// when it holds "interrupted" or "aborted".
    /// </summary>
    internal static bool u (Exception exception)
    {
      string message = TextUtil.jj(TextUtil.rY(exception));
      bool contains = message.Contains("interrupted") || message.Contains("aborted");


      return contains;
    }

    /// <summary>
    /// Unlike ThrowError, this returns the error instead of throwing and does no logging. An
    /// exception that is already LO skips the HTTP message mapping.
    /// </summary>
    internal static LO M (Exception exception)
    {
      if (exception is LO)
      {
        return yw.P(exception);
      }

      LO ex = FromHttpMessage(exception);
      if (ex != null)
      {
        return ex;
      }

      return yw.P(exception);
    }
  }
}
