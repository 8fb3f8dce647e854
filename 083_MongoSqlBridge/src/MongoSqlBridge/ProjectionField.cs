namespace MongoSqlBridge {
	/// <summary>
	/// This class contains the internal construct for a projection.
	/// </summary>
	internal sealed class ProjectionField {
		/// <summary>
		/// Starts empty and is built one character at a time by the projection parser.
		/// </summary>
		internal string FieldName = "";
		internal bool IsIncluded = true;
		
		public ProjectionField() {}
	}
}
