/*
 * Defines error behaviors as nested subclasses of an abstract base whose constructor is protected.
 * Helpers compare behaviors by type with IsInstanceOfType, so RefreshCredentialFile and
 * RefreshOAuth also match any check for RefreshCredential; only Retry carries data.
 */
using System.Data.Common;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;
using rxo240o;

namespace EvdeFen.Sql {
  public abstract class ErrorBehavior {
    protected ErrorBehavior() : base() { }

    public class Retry : ErrorBehavior {
      /// <summary>
      /// -1 marks an unset value; GetRetryWaitTimeMs passes retryWaitTimeMs through unchanged, so a
      /// Retry from the parameterless constructor reports -1.
      /// </summary>
      public int maximumRequests = -1, retryWaitTimeMs = -1;

      public fN matchedRetryConfig = null;

      public Retry() : base() { }
      public Retry(int retryWaitTimeMs) : base() { this.retryWaitTimeMs = retryWaitTimeMs; }
    }

    public class RefreshCredential : ErrorBehavior {
      public RefreshCredential() : base() { }
    }
    public class RefreshCredentialFile : RefreshCredential {
      public RefreshCredentialFile() : base() { }
    }
    public class RefreshOAuth : RefreshCredential {
      public RefreshOAuth() : base() { }
    }

    public class Unsupported : ErrorBehavior {
      public Unsupported() : base() { }
    }

    public class Fatal : ErrorBehavior {
      public Fatal() : base() { }
    }

    public class KeyNotFound : ErrorBehavior {
      public KeyNotFound() : base() { }
    }
  }
}
