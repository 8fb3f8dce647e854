/*
 * Categories of errors, from configuration and authentication to network and API limits.
 */
namespace System.Data.CData.MongoDB;


public enum ExceptionKind
{
  OtherError,
  ConfigurationError,
  AuthenticationError,
  SqlSyntaxError,
  NetworkError,
  PermissionsError,
  ApiLimitError,
  CertValidation,
  DynamicsSQL
}
