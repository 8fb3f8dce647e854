namespace PostgresDriver {
  /// <summary>
  /// What a work item does on the wire; TraceLog picks the stage that runs it from this. The
  /// work items name some kinds under a second name (Startup, SimpleQuery, ...), which are the
  /// same values.
  /// </summary>
  internal enum StatementKind {
    NONE = 0,
    /// <summary>Startup and authentication (SaslStage).</summary>
    AUTHENTICATION,
    /// <summary>Session end (BulkStage: Terminate).</summary>
    DATA,
    NOTICE,
    /// <summary>Close of a named statement (TypedStage).</summary>
    READY,
    /// <summary>Simple query (ClrStage).</summary>
    META,
    CONNECTION,
    /// <summary>Parse/bind/describe/execute (MarkedStage).</summary>
    BULK_EXECUTE,
    /// <summary>Parse and describe only (LinkStage).</summary>
    PREPARED_QUERY,
    /// <summary>Bind and execute of a parsed statement (AltMarkedStage).</summary>
    QUERY,
    EXECUTE,
    /// <summary>COPY FROM STDIN (BulkFlowStage).</summary>
    COPY_FROM,
    Startup = AUTHENTICATION,
    Terminate = DATA,
    SimpleQuery = CONNECTION,
    ExtendedQuery = BULK_EXECUTE,
    Execute = EXECUTE,
    COPY = COPY_FROM,
    Batch = META,
    Insert = PREPARED_QUERY,
    Delete = QUERY
  }

  /// <summary>
  /// The transaction status the server reports in ReadyForQuery: idle ('I', ReadCommitted: a
  /// BEGIN is needed), in a transaction block ('T': None, Default and General, where named
  /// portals live on) or in a failed block ('E', Failed).
  /// </summary>
  internal enum IsolationLevel {
    ReadCommitted = 'I',
    None = 'T',
    Default = 'T',
    General = 'T',
    Failed = 'E'
  }
}
