namespace Syrilix.Data.Synchronization.Common
{
    using global::System;
    using global::System.Diagnostics;
    using global::System.Runtime.Serialization;

  #region Class InvalidConnectionStringException

    /// <summary>
    /// Valor de connectionString inv·lido.
    /// </summary>
    [Serializable]
    [DebuggerNonUserCode]
    public class InvalidConnectionStringException : Exception
    {
      #region Constructors and Destructors

        /// <summary>
        /// Valor de connectionString inv·lido.
        /// </summary>
        public InvalidConnectionStringException()
        {
        }

        /// <summary>
        /// Valor de connectionString inv·lido.
        /// </summary>
        /// <param name="message">Informaciůn del error.</param>
        public InvalidConnectionStringException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Valor de connectionString inv·lido.
        /// </summary>
        /// <param name="message">Informaciůn del error.</param>
        /// <param name="innerException">InnerException.</param>
        public InvalidConnectionStringException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Valor de connectionString inv·lido.
        /// </summary>
        /// <param name="info">SerializationInfo.</param>
        /// <param name="context">StreamingContext.</param>
        protected InvalidConnectionStringException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

      #endregion
    }

  #endregion

  #region Class InvalidSelectStatementException

    /// <summary>
    /// Instrucciůn SQL inv·lida.
    /// </summary>
    [Serializable]
    public class InvalidSelectStatementException : Exception
    {
      #region Constructors and Destructors

        /// <summary>
        /// Instrucciůn SQL inv·lida.
        /// </summary>
        public InvalidSelectStatementException()
        {
        }

        /// <summary>
        /// Instrucciůn SQL inv·lida.
        /// </summary>
        /// <param name="message">Informaciůn del error.</param>
        public InvalidSelectStatementException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Instrucciůn SQL inv·lida.
        /// </summary>
        /// <param name="message">Informaciůn del error..</param>
        /// <param name="innerException">InnerException.</param>
        public InvalidSelectStatementException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Instrucciůn SQL inv·lida.
        /// </summary>
        /// <param name="info">SerializationInfo.</param>
        /// <param name="context">StreamingContext.</param>
        protected InvalidSelectStatementException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

      #endregion
    }

  #endregion

  #region Class UnknownConnectionDefinitionException

    /// <summary>
    /// Tipo de definiciůn de conexiůn desconocido.
    /// </summary>
    [Serializable]
    [DebuggerNonUserCode]
    public class UnknownConnectionDefinitionException : Exception
    {
      #region Constructors and Destructors

        /// <summary>
        /// Tipo de definiciůn de conexiůn desconocido.
        /// </summary>
        public UnknownConnectionDefinitionException()
        {
        }

        /// <summary>
        /// Tipo de definiciůn de conexiůn desconocido.
        /// </summary>
        /// <param name="message">Informaciůn del error.</param>
        public UnknownConnectionDefinitionException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Tipo de definiciůn de conexiůn desconocido.
        /// </summary>
        /// <param name="message">Informaciůn del error.</param>
        /// <param name="innerException">InnerException.</param>
        public UnknownConnectionDefinitionException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Tipo de definiciůn de conexiůn desconocido.
        /// </summary>
        /// <param name="info">SerializationInfo.</param>
        /// <param name="context">StreamingContext.</param>
        protected UnknownConnectionDefinitionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

      #endregion
    }

  #endregion
}
